using System;
using Microsoft.Win32;

namespace VELTARA.Config
{
    /// <summary>
    /// A registry key under HKEY_CURRENT_USER (or a given base key), created when it does not exist.
    /// </summary>
    public class XRegistry : IDisposable
    {
        /// <summary>
        /// Null once Dispose has run; Read then returns null and Write returns false.
        /// </summary>
        private RegistryKey _key;

        public XRegistry(string path) : this(Registry.CurrentUser, path)
        {
        }

        public XRegistry(RegistryKey baseKey, string path)
        {
            // Opens the key when it exists and creates it otherwise, with write access.
            _key = baseKey.CreateSubKey(path);
        }

        public object Read(string name)
        {
            return _key?.GetValue(name);
        }

        public bool Write(string name, object value)
        {
            try
            {
                // Any failure, a disposed key included, comes back as false and never as an
                // exception.
                _key.SetValue(name, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Writes the key through, so that other processes see its values at once (Mono keeps them in memory a while).</summary>
        public void Dispose()
        {
            _key?.Flush();
            _key?.Dispose();
            _key = null;
        }
    }
}
