/*
 * Binds the generic section handler to TestCertConfiguration, with its group name and
 * assembly-qualified type string for declaring the section.
 */
namespace Sunny.Lib
{
    public class TestCertConfigurationSectionHandler : CustomerConfigurationSectionHandler<TestCertConfiguration>
    {
        /// <summary>
        /// AlipayUnionPaySignConfigurationSectionHandler uses the same group name, so their
        /// sections need different names.
        /// </summary>
        public const string GroupName = "mySectionGroup";
        private static string typeAndAssamblyName = string.Empty;
        public static string TypeAndAssamblyName
        {
            get
            {
                if (string.IsNullOrEmpty(typeAndAssamblyName))
                {
                    typeAndAssamblyName = string.Format("{0},{1}", typeof(TestCertConfigurationSectionHandler).FullName, typeof(TestCertConfigurationSectionHandler).Assembly.FullName);
                }
                return typeAndAssamblyName;
            }
        }
    }
}
