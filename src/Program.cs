using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace PdfSigning
{
    internal static class Program
    {
        /// <summary>
        /// Security.exe &lt;window&gt; [arguments]: shows the window made with those constructor arguments as a dialog,
        /// which closes once the window sets its DialogResult, then prints its SignResult, if it has one, as JSON.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            int count = args.Length - 1;
            Type window = typeof(Program).Assembly.GetTypes()
                .FirstOrDefault(t => args.Length > 0 && t.Name == args[0] && typeof(Form).IsAssignableFrom(t));
            ConstructorInfo constructor = window?.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().Length >= count && c.GetParameters().Count(p => !p.IsOptional) <= count);
            if (constructor == null)
            {
                Console.Error.WriteLine("usage: Security.exe <window> [arguments]");
                return 2;
            }

            AppBootstrap.Initialize();
            object[] values = constructor.GetParameters()
                .Select((p, i) => i < count ? Convert.ChangeType(args[i + 1], p.ParameterType) : p.DefaultValue)
                .ToArray();
            Application.EnableVisualStyles();
            Form form = (Form)constructor.Invoke(values);
            form.ShowDialog();
            PropertyInfo result = window.GetProperty("SignResult");
            if (result != null)
            {
                Console.WriteLine(JsonConvert.SerializeObject(result.GetValue(form)));
            }

            return 0;
        }
    }
}
