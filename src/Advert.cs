/*
 * Fetches an app ID and an ad ID for a named game from a web endpoint, falling back to fixed
 * default IDs when the request or parsing fails or a stored ID is too short. Each constructor
 * starts an asynchronous download whose completion handler parses the reply under a lock on the
 * instance. The getters take the same lock, so one called before the reply arrives returns
 * defaults that the handler may later replace.
 */
using System;

namespace PriteVo
{
    public class Advert
    {
        private const string WEBSITEURL = "http://ads.example/games/getAdDetails.php?game=";
        private const string DEFAULTAPP = "00000000-0000-0000-0000-000000000000";
        private const string DEFAULTAD = "00000";
        
        private const int MINAPPLENGTH = 36;
        private const int MINADLENGTH = 5;
        
        private struct AdDetails
        {
            public string AppID;
            public string AdID;
        }
        private AdDetails adDetails;
        
        private bool adFromServer;
        public bool AdFromServer { get { return adFromServer; } }
        
        private bool adCreated;
        public bool AdCreated { get { return adCreated; } set { this.adCreated = value; } }

        
        public string AppID 
        { 
            get 
            { 
              lock (this)
              {
            	if (adDetails.AppID != null)
            	{
		            // An ID below its minimum length resets both IDs, so an AppID of length 3 also
		            // replaces a valid AdID.
		            if (adDetails.AppID.Length < MINAPPLENGTH)
		                SetDefaults();
		        }
		        else SetDefaults();
                return adDetails.AppID; 
              }
            } 
        }
        public string AdID { get 
            { 
              lock (this)
              {
            	if (adDetails.AdID != null)
            	{
		            if (adDetails.AdID.Length < MINADLENGTH)
		                SetDefaults();
		        }
		        else SetDefaults();
                return adDetails.AdID; 
              }
            } 
        }
        private string appName = "Other";

        public Advert(string appName)
        {
            // An empty name keeps "Other"; a null name throws on the Length check.
            if (appName.Length > 0) this.appName = appName;
            LoadAdDetails();
        }
        public Advert() 
        {
            LoadAdDetails();
        }

        public void LoadAdDetails()
        {
            try
            {
                // Load the details
                var webClient = new System.Net.WebClient();
                webClient.DownloadStringCompleted += DownloadStringCompleted;
                // The call returns at once, so transfer errors don't reach this catch; they
                // surface when the handler reads e.Result.
                webClient.DownloadStringAsync(new Uri(WEBSITEURL + appName));
            }
            catch (System.Exception) { SetDefaults(); }
        }

        private void DownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e) 
        {
            // The download completes on another thread; the getters take the same lock, so their
            // defaults can't overwrite IDs that are being written here.
            lock (this)
            {
                try
                {
                    // Split the result in to the required components
                    var Result = e.Result;
                    // For example, "SERVER_abc_COL_12345" splits into "abc" and "12345"; a reply
                    // without "_COL_" yields one part, so Details[1] throws and defaults are set.
                    Result = Result.Replace("SERVER_", "");
                    var Details = Result.Split(new[] { "_COL_" }, StringSplitOptions.None);
                    adDetails.AppID = Details[0];
                    adDetails.AdID = Details[1];
                    // Set only when both parts were read; SetDefaults clears it again, as when a
                    // getter finds an ID too short.
                    adFromServer = true;
                }
                catch (System.Exception) { SetDefaults(); }
            }
        }
        
        /// <summary>
        /// The two IDs are always reset together, and AdFromServer is cleared with them.
        /// </summary>
        private void SetDefaults()
        {
            adDetails.AppID = DEFAULTAPP;
            adDetails.AdID = DEFAULTAD;
            adFromServer = false;
        }
    }
}
