// The host of the WCF service layer (005): every [ServiceContract] interface of EpayrollServiceLibrary is opened,
// with the BAL class that implements it, at <ServiceBaseAddress><ContractNameWithoutI>.svc (basicHttpBinding, large
// quotas), the addresses that the web applications' client endpoints (client-endpoints.config) name.
// Runs until killed (host/services-start.sh, host/services-stop.sh).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using System.Xml;

namespace ePayrollServiceHost
{
    class Program
    {
        static int Main(string[] args)
        {
            // The services run in the site's culture (019's web.config globalization, en-SG), so the dates they convert
            // from text (dd/MM/yyyy) read as day/month; under Mono with LANG C.UTF-8 they would run in the invariant one.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-SG");
            string baseAddress = ConfigurationManager.AppSettings["ServiceBaseAddress"];
            WriteAuthConfig();

            Assembly bal = Assembly.Load("Lorrerex");
            Type[] types;
            try
            {
                types = bal.GetTypes();
            }
            catch (ReflectionTypeLoadException exp)
            {
                types = exp.Types.Where(t => t != null).ToArray();
            }

            BasicHttpBinding binding = CreateBinding();
            List<System.ServiceModel.ServiceHost> hosts = new List<System.ServiceModel.ServiceHost>();
            int failed = 0;
            foreach (Type contract in types.Where(t => t.IsInterface && t.Namespace == "EpayrollServiceLibrary"
                && t.IsDefined(typeof(ServiceContractAttribute), false)).OrderBy(t => t.Name))
            {
                string name = contract.Name.Substring(1);
                Type[] impls = types.Where(t => t.IsClass && !t.IsAbstract && contract.IsAssignableFrom(t)).ToArray();
                Type impl = impls.FirstOrDefault(t => t.Name == name) ?? impls.FirstOrDefault();
                if (impl == null)
                {
                    Console.WriteLine("not implemented: " + contract.FullName);
                    failed++;
                    continue;
                }
                Uri address = new Uri(baseAddress + name + ".svc");
                try
                {
                    System.ServiceModel.ServiceHost host = new System.ServiceModel.ServiceHost(impl, address);
                    host.AddServiceEndpoint(contract, binding, "");
                    host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                    host.Description.Behaviors.Find<ServiceBehaviorAttribute>().MaxItemsInObjectGraph = int.MaxValue;
                    // basicHttp has no sessions: a new BAL object per call, as the BAL classes expect (their connection
                    // field is opened when null and only closed at the end of an operation). Mono's default keeps one.
                    host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
                    host.Open();
                    hosts.Add(host);
                    Console.WriteLine("opened " + address + " (" + impl.FullName + ")");
                }
                catch (Exception exp)
                {
                    Console.WriteLine("failed " + address + " (" + impl.FullName + "): " + exp.Message);
                    failed++;
                }
            }
            Console.WriteLine("ready: " + hosts.Count + " services open, " + failed + " not");
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// The binding the client endpoints name (client-endpoints.config, binding "ePayrollBinding"): DataSets and
        /// whole tables travel, so the quotas are the largest.
        /// </summary>
        static BasicHttpBinding CreateBinding()
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            binding.OpenTimeout = TimeSpan.FromMinutes(1);
            binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.SendTimeout = TimeSpan.FromMinutes(30);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(30);
            return binding;
        }

        /// <summary>
        /// MiscBAL finds the database of a token in bin/auth.config: with NewAuth=T one line per server, under the key
        /// DB_md5(server), holding "server;DATABASE;user;password;source;promptdebuginfo;debugfilepath;checkuser"
        /// (DATABASE stands for the token's CompanyKey), sealed as MiscBAL reads it back. Written here from appSettings.
        /// </summary>
        static void WriteAuthConfig()
        {
            string server = ConfigurationManager.AppSettings["SqlServer"];
            string key = Md5(server);
            string line = server + ";DATABASE;" + ConfigurationManager.AppSettings["SqlUser"] + ";"
                + ConfigurationManager.AppSettings["SqlPassword"] + ";1;" + ConfigurationManager.AppSettings["PromptDebugInfo"] + ";"
                + ConfigurationManager.AppSettings["DebugFilePath"] + ";true";

            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(key, new byte[13]);
            Rijndael alg = Rijndael.Create();
            alg.Key = passwordBytes.GetBytes(32);
            alg.IV = passwordBytes.GetBytes(16);
            byte[] plain = Encoding.Unicode.GetBytes(line);
            byte[] sealedLine = alg.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);

            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "auth.config"), "<appSettings>" + Environment.NewLine
                + "  <add key=\"DB_" + key + "\" value=\"" + Convert.ToBase64String(sealedLine) + "\" />" + Environment.NewLine
                + "</appSettings>" + Environment.NewLine);
        }

        static string Md5(string input)
        {
            byte[] data = MD5.Create().ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
                sBuilder.Append(data[i].ToString("x2"));
            return sBuilder.ToString();
        }
    }
}
