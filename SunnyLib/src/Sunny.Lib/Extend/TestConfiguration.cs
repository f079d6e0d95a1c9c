/*
 * Three string settings filled from a test section by key.
 */
namespace Sunny.Lib
{   
    public class TestConfiguration
    {
        public string Test1 { get; set; }
        public string Test2 { get; set; }
        public string Test3 { get; set; }
    }
}
