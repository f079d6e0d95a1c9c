/*
 * Binds the generic section handler to TestConfiguration under TestGroup and exposes the handler's
 * assembly-qualified type string for section declarations.
 */
namespace Sunny.Lib
{
    public class TestSectionHandler : CustomerConfigurationSectionHandler<TestConfiguration>
    {
        public const string GroupName = "TestGroup";
        private static string typeAndAssamblyName = string.Empty;
        public static string TypeAndAssamblyName
        {
            get
            {
                if (string.IsNullOrEmpty(typeAndAssamblyName))
                {
                    // Produces "Sunny.Lib.TestSectionHandler," followed by the assembly full name,
                    // and is cached after the first read.
                    typeAndAssamblyName = string.Format("{0},{1}", typeof(TestSectionHandler).FullName, typeof(TestSectionHandler).Assembly.FullName);
                }
                return typeAndAssamblyName;
            }
        }
    }
}
