/*
 * Holds string constants for schema versions and product types, and derives the enabled feature
 * set from the pair given to DBInitParameter.
 */
namespace Zalnodor.Music.Database
{
    public class DBSchemaVersion
    {
        public const string KME3 = "0.8";

        public const string KME_EX = "3.0";
    }

    public class DBProductType
    {
        /// <summary>
        /// Both KME2 and KME_EX are null, so a null product type matches either one.
        /// </summary>
        public const string KME2 = null;

        public const string KME3 = "KME3";

        public const string KME_EX = null;
    }

    public class DBInitParameter
    {
        readonly public string SchemaVersion;

        readonly public string ProductType;

        /// <summary>
        /// An empty version never equals KME_EX, so the default enables SoundNavigator and disables
        /// AMG.
        /// </summary>
        public DBInitParameter()
            : this(string.Empty, null)
        {
        }

        public DBInitParameter(string version, string productType)
        {
            _enabledFunction = new DBEnableFunction();
            SchemaVersion = version;
            ProductType = productType;
            // AMG is enabled only for version "3.0" with a null product type. Any other pair,
            // including "3.0" with "KME3", enables SoundNavigator instead.
            if (version == DBSchemaVersion.KME_EX && productType == null)
            {
                _enabledFunction.AMG = true;
                _enabledFunction.SoundNavigator = false;
            }
            else
            {
                _enabledFunction.AMG = false;
                _enabledFunction.SoundNavigator = true;
            }
        }

        /// <summary>
        /// Created in the constructor and never replaced. Callers can still change its public
        /// fields.
        /// </summary>
        private DBEnableFunction _enabledFunction;

        public DBEnableFunction EnableFunction
        {
            get { return _enabledFunction; }
        }

    }

    public class DBEnableFunction
    {
        public bool AMG;

        public bool SoundNavigator;

    }

}
