using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.SR.Utility
{
	/// <summary>
	/// Internationalization support class
	/// </summary>
	public class I18N
	{
		/// <summary>
        /// Holds whether native language is currently in use.
		/// </summary>
        public static bool UsingNativeLanguage
		{
			// This is true whenever the current culture's language is English, in any region. In
			// that case String() returns its argument unchanged and no resources are read.
			get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en"; }
		}
        
		/// <summary>
        /// Static constructor required to initialize both the MD5 hash provider and
        /// resource manager cache.
        /// </summary>
        static I18N()
        {
            // MD5 is used here only to turn the English text into a fixed-length resource key, not
            // for security.
            m_HashProvider   = new MD5CryptoServiceProvider();
            m_ResourceManagers = new Hashtable();
        }

		/// <summary>
		/// Returns a localized version of the requested string.
		/// </summary>
        /// <param name="nativeString">English-language string to search localization resources.</param>
        /// <returns>Returns English string if nothing found, otherwise a localized version of the requested string.</returns>
        public static string String(string nativeString)
        {
            // StackFrame(1) is the caller of String(), so the resource ID depends on the calling
            // class and method name. Moving a String() call to another method changes its key.
            if (UsingNativeLanguage) return nativeString;
            string returnValue = GetLocalizedString(new System.Diagnostics.StackFrame(1).GetMethod(), nativeString);
            // GetString returns null when the key is absent, and that case falls back to the
            // English text.
            if (returnValue == null) return nativeString;
            returnValue = returnValue.Trim();
            return returnValue;
        }

        /// <summary>
        /// Retrieves a localized string from the resource assembly.
        /// </summary>
        /// <param name="method">Reflected method to retrieve class for.</param>
        /// <param name="nativeString">English-language string to retrieve localization for.</param>
        /// <returns></returns>
        private static string GetLocalizedString(MethodBase method, String nativeString)
        {
            ResourceManager manager = GetResourceManager(method.DeclaringType.Assembly);

            try
            {
                // A missing resource set is logged and the English text is returned. Other
                // exceptions propagate to the caller.
                return manager.GetString(GetStringResourceId(method, nativeString));
            }
            catch (MissingManifestResourceException)
            {
                DebugLog.addInformationEvent("GetLocalizedString manager.GetString", "s", string.Format("MissingManifestResourceException for: {0}", nativeString));
                return nativeString;
            }
        }
        
        /// <summary>
        /// Given a reflected method and English-language string, return the appropriate string resource ID.
        /// </summary>
        /// <param name="method">Reflected assembly we're using to find resources.</param>
        /// <param name="nativeString">English-language string to find appropriate localization for.</param>
        /// <returns>String resource ID given the reflected assembly and English-language string.</returns>
        public static string GetStringResourceId(MethodBase method, String nativeString)
        {
            // A 16-byte MD5 digest becomes 24 Base64 characters. An example ID is
            // "IXVEVO.SR.Utility.localizedStrings:get__str_Ok:" followed by those 24 characters.
            // Any edit to the English text changes the hash, so its existing translation is no
            // longer found.
            byte[] hash = m_HashProvider.ComputeHash(Encoding.ASCII.GetBytes(nativeString));
            return string.Format("{0}:{1}:{2}", method.DeclaringType.FullName, method.Name, Convert.ToBase64String(hash));
        }

        /// <summary>
        /// Given a reflected method, returns a suitable resource manager.
        /// </summary>
        /// <param name="assembly">Reflected assembly that we're using to find resources.</param>
        /// <returns>Resource Manager Object.</returns>
        private static ResourceManager GetResourceManager(Assembly assembly)
        {
            // One ResourceManager is cached per assembly. Its base name is the assembly's simple
            // name.
            if (!m_ResourceManagers.ContainsKey(assembly))
            {
                m_ResourceManagers[assembly] = new ResourceManager(assembly.GetName().Name, assembly);
            }
            return (ResourceManager) m_ResourceManagers[assembly];
        }

        private static MD5         m_HashProvider;
        private static Hashtable   m_ResourceManagers;
	}
}
