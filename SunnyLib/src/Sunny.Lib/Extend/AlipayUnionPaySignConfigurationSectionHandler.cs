/*
 * Binds the generic section handler to AlipayUnionPaySignConfiguration and supplies the group name
 * and the assembly-qualified type string used to declare or save its section.
 */
namespace Sunny.Lib
{    
    public class AlipayUnionPaySignConfigurationSectionHandler : CustomerConfigurationSectionHandler<AlipayUnionPaySignConfiguration>
    {
        /// <summary>
        /// TestCertConfigurationSectionHandler uses the same group name, so sections in this group
        /// need distinct section names.
        /// </summary>
        public const string GroupName = "mySectionGroup";
        private static string typeAndAssamblyName = string.Empty;
        public static string TypeAndAssamblyName
        {
            get
            {
                if (string.IsNullOrEmpty(typeAndAssamblyName))
                {
                    // Built on first read as "FullTypeName,AssemblyFullName", the form a section's
                    // type attribute takes; an empty field means it has not been built yet.
                    typeAndAssamblyName = string.Format("{0},{1}", typeof(AlipayUnionPaySignConfigurationSectionHandler).FullName, typeof(AlipayUnionPaySignConfigurationSectionHandler).Assembly.FullName);
                }
                return typeAndAssamblyName;
            }
        }
    }
}
