/*
 * Resolves the library's localized strings from one resource set,
 * "ObneLin.UI.WebControls.SmartGrid", through a single shared SR instance created on first use.
 * The two attributes bring those strings into design-time property browsing. Each keeps a resource
 * key as its text and swaps in the looked-up string when the framework asks for the category or
 * description. Every static GetString overload goes through GetLoader, so nothing needs setting up
 * beforehand.
 */
namespace ObneLin.UI.WebControls {
    using System;
    using System.Resources;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Globalization;

    [AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=true)]
    internal sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute {
        public LocalizedCategoryAttribute(string category) : base(category) {
        }

        /// <summary>
        /// CategoryAttribute calls this with the category text, which serves as the resource name
        /// in the SmartGrid resource set.
        /// </summary>
        protected override string GetLocalizedString(string value) {
            return SR.GetString(value);
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=true)]
    internal sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
        /// <summary>
        /// Set on the first read of Description so the lookup happens once; a second lookup would
        /// use the already translated text as the key.
        /// </summary>
        private bool replaced = false;

        public LocalizedDescriptionAttribute(string description) : base(description) {
        }

        public override string Description { 
            get {
                if (!replaced) {
                    replaced = true;
                    // ResourceManager.GetString returns null for a missing key, so an unknown key
                    // leaves Description null rather than the key text.
                    DescriptionValue = SR.GetString(base.Description);
                }                 
                return base.Description;
            }
        }
    }
    
   
    /// <summary>
    /// Lazily created singleton that wraps the assembly's "ObneLin.UI.WebControls.SmartGrid"
    /// resource set.
    /// </summary>
    internal sealed class SR {

        private ResourceManager resources;

        private static SR loader = null;

        internal SR() {
            this.resources = new System.Resources.ResourceManager("ObneLin.UI.WebControls.SmartGrid", GetType().Assembly);
        }

        private static SR GetLoader() {

            if (loader == null) {
                lock (typeof(SR)) {
                    if (loader == null)
                        loader = new SR();
                }
            }
            
            return loader;
        }

        public static string GetString(string name) {
            return GetString(null, name);
        }

        public static string GetString(CultureInfo culture, string name) {

            SR sys = GetLoader();
            
            if (sys == null)
                return null;
                
            return sys.resources.GetString(name, culture);
        }

        public static string GetString(string name, params object[] args) {
            return GetString(null, name, args);
        }

        public static string GetString(CultureInfo culture, string name, object[] args) {

            SR sys = GetLoader();

            if (sys == null)
                return null;

            string res = sys.resources.GetString(name, culture);

            // Formatting only when arguments are given means braces in a resource string read
            // without arguments are returned as they are.
            if (args != null && args.Length > 0)
                return String.Format(res, args);
            else
                return res;
        }
        
    }
}
