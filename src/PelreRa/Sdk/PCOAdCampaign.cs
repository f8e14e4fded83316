/*
 * Turns a JSON campaign list into read-only campaign objects and defines the event data that
 * campaign callbacks carry. JsonUtility fills the serializable JsonCampaigns and JsonCampaign
 * mirrors. Each mirror is then copied into a PCOAdCampaign, whose properties have private setters,
 * so callers cannot change them. ParseCampaignsArrayFromJson is the entry point. It returns null
 * rather than an empty array when the parsed object has no campaigns array.
 */
using UnityEngine;

namespace PelreRa.Sdk {
    /// <summary>
    /// The manager sets Error on every event, Content for fetch results and CampaignId for
    /// leaving-application notices.
    /// </summary>
    public class PCOAdCampaignEventArgs : System.EventArgs
    {
        public int Error { set; get; }
        public string CampaignId { set; get; }
        public string Content { set; get; }
    }

    // for json parse purpose
    public class PCOAdCampaign
    {
        [System.Serializable]
        public class JsonCampaign
        {
            /// <summary>
            /// JsonUtility maps JSON keys to these public fields by name, so renaming a field stops
            /// that key from being read.
            /// </summary>
            public string id;
            public string title;
            public string body;
            public string img_url;
            public string dest_url;

            public PCOAdCampaign CreateAdCampaign()
            {
                // The private setters can be set here because this nested class sits inside
                // PCOAdCampaign.
                return new PCOAdCampaign() { id = id, title = title, body = body, img_url = img_url, dest_url = dest_url };
            }
        }

        [System.Serializable]
        public class JsonCampaigns
        {
            public JsonCampaign[] campaigns;

            public PCOAdCampaign[] CreateAdCampaignArray()
            {
                // A null campaigns array gives a null result, while an empty array gives an empty
                // result.
                if (campaigns != null)
                {
                    PCOAdCampaign[] adCampaigns = new PCOAdCampaign[campaigns.Length];
                    int count = 0;
                    foreach (JsonCampaign campaign in campaigns)
                    {
                        adCampaigns[count] = campaign.CreateAdCampaign();
                        count++;
                    }

                    return adCampaigns;
                }
                return null;
            }
        }

        /// <summary>
        /// Being protected, the constructor can only be called from this class, its nested types or
        /// derived types.
        /// </summary>
        protected PCOAdCampaign()
        {

        }

        public string id {
            get;
            private set;
        }
        public string title {
            get;
            private set;
        }
        public string body {
            get;
            private set;
        }
        public string img_url {
            get;
            private set;
        }
        public string dest_url {
            get;
            private set;
        }

        public static PCOAdCampaign[] ParseCampaignsArrayFromJson(string json) {
            Debug.Log("PCOAdCampaign start parsing json: " + json);
            JsonCampaigns campaignsObj = JsonUtility.FromJson<JsonCampaigns>(json);
            Debug.Log("PCOAdCampaign parsed campagins length:" + (campaignsObj.campaigns != null ? ("" + campaignsObj.campaigns.Length) : "null"));
            return campaignsObj.CreateAdCampaignArray();
        }
    };


}
