/*
 * Binds the generic section handler to HttpRequestConfiguration1 and supplies its group name and
 * the assembly-qualified type string for declaring its section.
 */
namespace Sunny.Lib
{
    public class HttpRequestConfigurationSectionHandler : CustomerConfigurationSectionHandler<HttpRequestConfiguration1>
    {
        public const string GroupName = "httpRequestConfigurationGroup";
        private static string typeAndAssamblyName = string.Empty;
        public static string TypeAndAssamblyName
        {
            get
            {
                if (string.IsNullOrEmpty(typeAndAssamblyName))
                {
                    // Computed once and then cached; an empty field means it has not been built
                    // yet.
                    typeAndAssamblyName = string.Format("{0},{1}", typeof(HttpRequestConfigurationSectionHandler).FullName, typeof(HttpRequestConfigurationSectionHandler).Assembly.FullName);
                }
                return typeAndAssamblyName;
            }
        }
    }
}
