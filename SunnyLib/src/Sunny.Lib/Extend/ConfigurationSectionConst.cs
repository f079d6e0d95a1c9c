/*
 * XML element and attribute names shared by section readers and writers.
 */
namespace Sunny.Lib
{
    public class ConfigurationSectionConst
    {
        public const string ElementNameField = "add";
        public const string NameField = "key";
        public const string ValueField = "value";
    }
}
