/*
 * Checks that the configuration helpers and section handlers read the test assembly's own
 * configuration file, and that a section saved through a handler can be read back. The saving test
 * works on a uniquely named temporary copy of that file. Each step runs in a fresh application
 * domain pointed at the copy, so the shipped file stays unchanged and every read starts from what
 * is on disk. InDomain creates a Worker inside the domain, makes one call through its proxy and
 * unloads the domain.
 */
using System;
using System.Configuration;
using System.IO;
using Sunny.Lib;
using Xunit;

namespace Sunny.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void AppSettingsConnectionStringsAndSectionsReadThroughTheHandlers()
        {
            // A missing appSettings key comes back as an empty string rather than null, while a
            // section path that does not exist gives null.
            Assert.Equal("default.xml", ConfigurationHelper.DefaultXml);
            Assert.Equal("", ConfigurationHelper.GetAppSettingsConfigrationByName("missing"));
            Assert.Equal("Data Source=sunny.xml", ConfigurationHelper.GetConnectionStrings());
            Assert.Null(ConfigurationHelper.GetConfigaration("no/section"));

            // Each handler takes its group name and a section name and returns a typed object;
            // SignAlgorithm shows the section's text being turned into the AlgorithmType enum.
            TestCertConfiguration cert = TestCertConfigurationSectionHandler.GetConfigurationObject(TestCertConfigurationSectionHandler.GroupName, "testCert");
            Assert.Equal("user.pfx", cert.SendSideCertPath);
            Assert.Equal(AlgorithmType.SHA256, cert.SignAlgorithm);
            Assert.Equal("k1", AlipayUnionPaySignConfigurationSectionHandler.GetConfigurationObject(AlipayUnionPaySignConfigurationSectionHandler.GroupName, "alipay").PrivateKey);
            Assert.Equal("http://localhost/search", HttpRequestConfigurationSectionHandler.GetConfigurationObject(HttpRequestConfigurationSectionHandler.GroupName, "search").RequestUrl);
            TestConfiguration test = TestSectionHandler.GetConfigurationObject(TestSectionHandler.GroupName, "test");
            Assert.Equal("k2 k3", test.Test1 + " " + test.Test2);
        }

        /// <summary>Runs in an application domain of its own, over a copy of the test configuration.</summary>
        public class Worker : MarshalByRefObject
        {
            public string ConfigurationFile()
            {
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            }

            public string[] Names(string group)
            {
                return TestCertConfigurationSectionHandler.GetConfigurationSectionNames(group);
            }

            public void Save(string key)
            {
                // Every property is filled so the whole section is written, though Read only
                // reports SendSideCertPath, SignAlgorithm and Key.
                var saved = new TestCertConfiguration { SendSideCertPath = "saved.pfx", SendSideCertPassword = "p", RecieveSideCertPath = "r", RecieveCertPassword = "rp", SignAlgorithm = AlgorithmType.RSA, SignEncoding = "utf-8", AsymmetryEncoding = "utf-8", SymmetryEncoding = "utf-8", Key = key, Iv = "iv" };
                TestCertConfigurationSectionHandler.SaveConfigurationObject(saved, TestCertConfigurationSectionHandler.TypeAndAssamblyName, TestCertConfigurationSectionHandler.GroupName, "saved");
            }

            public string Read(string section)
            {
                TestCertConfiguration read = TestCertConfigurationSectionHandler.GetConfigurationObject(TestCertConfigurationSectionHandler.GroupName, section);
                // The three values are joined with spaces, giving for example "saved.pfx RSA key";
                // a missing section gives null.
                return read == null ? null : read.SendSideCertPath + " " + read.SignAlgorithm + " " + read.Key;
            }
        }

        private static T InDomain<T>(string configFile, Func<Worker, T> work)
        {
            // Sharing the base directory lets the new domain load the test and library assemblies,
            // while ConfigurationFile swaps in the copy.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            AppDomain domain = AppDomain.CreateDomain("configuration", null, setup);
            try
            {
                var worker = (Worker)domain.CreateInstanceAndUnwrap(typeof(Worker).Assembly.FullName, typeof(Worker).FullName);
                return work(worker);
            }
            finally
            {
                // Unloading after every call means the next call rereads the file with nothing
                // cached.
                AppDomain.Unload(domain);
            }
        }

        // Mono cannot re-save a section (ConfigurationSectionCollection.Remove leaves it) and gives the sections that a
        // handler reads no name, so the names are taken from a group of typed sections (see README).
        [Fact]
        public void ASavedSectionReadsBackThroughTheHandlerAndSectionsAreNamed()
        {
            string configFile = Path.Combine(Path.GetTempPath(), "sunny-config-" + Guid.NewGuid().ToString("N") + ".config");
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, configFile);

            Assert.Equal(configFile, InDomain(configFile, w => w.ConfigurationFile()));
            Assert.Equal(new[] { "records" }, InDomain(configFile, w => w.Names("typedGroup")));
            Assert.Null(InDomain(configFile, w => w.Read("saved")));

            // The lambda returns 0 only because InDomain needs a result type; the following read
            // runs in a new domain, so it sees what Save wrote to disk.
            InDomain(configFile, w => { w.Save("key"); return 0; });
            Assert.Equal("saved.pfx RSA key", InDomain(configFile, w => w.Read("saved")));
            // The testCert section yields no Key text, which is why the expected string ends in a
            // space.
            Assert.Equal("user.pfx SHA256 ", InDomain(configFile, w => w.Read("testCert")));
        }
    }
}
