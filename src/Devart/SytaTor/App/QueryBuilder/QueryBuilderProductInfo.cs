/*
 * Fills the inherited product-info fields for the Query Builder build that targets MySQL: product
 * ids, display names, help namespace, and the web, order, feedback, email and forum addresses.
 * Names come from GetProductName, which always ends with " for MySQL". The specific variant also
 * puts the build-type string in front of that ending. The web and feedback addresses include a
 * localization suffix taken from Language. Startup creates this object once and hands it to the
 * shell.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.App.QueryBuilder
{
    public class QueryBuilderProductInfo : ProductInfo
    {
        public const string ProductName = "sytaTor Query Builder";

        public QueryBuilderProductInfo()
            : base()
        {
            SetProductID(TargetIDE.QueryBuilder, TargetDBProvider.MySQL);
            // This is the name without the build type, "sytaTor Query Builder for MySQL". The full
            // name and the application name add a prefix to it.
            productName = GetProductName(false);
            productFullName = $"Devart {productName}";
            applicationName = productFullName;
            helpNamespace = "Devart.QueryBuilderMySql" + GetBuildTypeString(BuildType, false);
            string localizationSuffix = GetLocalizationSuffix(Language, true);
            webAddressName = $"www.vendor.example/{localizationSuffix}sytator/mysql/querybuilder";
            webAddress = "http://" + webAddressName;
            // Doubled braces survive interpolation as literal {0} and {1}, which string.Format
            // then fills with the encoded name and Version.
            string feedbackTemplate = $"http://vendor.example/{localizationSuffix}sytator/mysql/querybuilder/feedback/?pn={{0}}&pv={{1}}&s=2";
            // Spaces and commas are percent-encoded for the pn parameter, so "sytaTor Query
            // Builder for MySQL" becomes "sytaTor%20Query%20Builder%20for%20MySQL".
            feedback = string.Format(feedbackTemplate, productName.Replace(" ", "%20").Replace(",", "%2C"), Version);
            orderName = "www.vendor.example/sytator/mysql/querybuilder/ordering.html";
            order = "http://" + orderName;
            emailName = "support@vendor.example";
            email = "mailto:support@vendor.example";
            forum = "http://www.vendor.example/forums/viewforum.php?f=23";
        }

        public override string ProductNameWithSpecific
        {
            get { return GetProductName(true); }
        }

        /// <summary>
        /// If withSpecific is true, the build-type string goes between the base name and " for
        /// MySQL". The constructor passes false and ProductNameWithSpecific passes true.
        /// </summary>
        private string GetProductName(bool withSpecific) 
        { 
            string result = ProductName; 
            if (withSpecific) 
            {
                result += GetBuildTypeString(BuildType, true); 
            } 
            return result + " for MySQL";
        }
    }
}
