/*
 * Static properties read descriptive attributes of the assembly that contains this class, so the
 * values follow what that assembly declares, not what the calling program's entry assembly
 * declares.
 */
using System;
using System.Reflection;

namespace Zalnodor.DataManager {
    public class AssemblyInfoAccesser {

        public AssemblyInfoAccesser() {
        }

        public static string ProductName {
            get {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // A missing attribute yields an empty string instead of an index error on
                // attributes[0]; only the first attribute found is read.
                if (attributes == null || attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public static string Version {
            get {
                // GetName().Version carries all four components, so the text has the form 1.2.0.0.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public static string Copyright {
            get {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes == null || attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public static string CompanyName {
            get {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // An empty string when no company attribute is declared.
                if (attributes == null || attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        public static string Language {
            get {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCultureAttribute), false);
                return null;
            }
        }
    }
}
