// Stand-in for a CA's time-stamp service, OCSP responder and CRL distribution point, run by hand:
//   mono CAServices.exe <ca.p12> <password> <port> [revoked.txt]
// revoked.txt holds revoked serials in hex, one a line ("#" starts a comment; "serial=" and ":" are allowed,
// as openssl prints them). It is read once, at start: restart the stand-in after changing it.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

namespace CAServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3 || args.Length > 4 || !int.TryParse(args[2], out int port))
            {
                Console.Error.WriteLine("usage: mono CAServices.exe <ca.p12> <password> <port> [revoked.txt]");
                return 2;
            }

            X509Certificate caCert;
            AsymmetricKeyParameter caKey;
            using (FileStream p12 = File.OpenRead(args[0]))
            {
                Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                store.Load(p12, args[1].ToCharArray());
                string alias = store.Aliases.FirstOrDefault(store.IsKeyEntry);
                if (alias == null)
                {
                    Console.Error.WriteLine(args[0] + " holds no private key");
                    return 1;
                }
                caCert = store.GetCertificate(alias).Certificate;
                caKey = store.GetKey(alias).Key;
            }

            using (var server = new CAServer(caCert, caKey, port))
            {
                if (args.Length == 4)
                {
                    foreach (string line in File.ReadAllLines(args[3]))
                    {
                        string hex = line.Split('#')[0].Trim().Replace(":", "");
                        if (hex.StartsWith("serial=", StringComparison.OrdinalIgnoreCase))
                            hex = hex.Substring(7);
                        if (hex.Length > 0)
                            server.Revoke(new BigInteger(hex, 16));
                    }
                }
                server.Start();
                Console.WriteLine("CA:   " + caCert.SubjectDN);
                Console.WriteLine("TSA:  " + server.BaseUrl + "tsa");
                Console.WriteLine("OCSP: " + server.BaseUrl + "ocsp");
                Console.WriteLine("CRL:  " + server.BaseUrl + "crl");
                Console.Out.Flush();
                Thread.Sleep(Timeout.Infinite); // until Ctrl+C or SIGTERM ends the process
            }
            return 0;
        }
    }
}
