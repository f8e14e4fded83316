// Stand-in for the Fuel SDK integration package's core (FuelSDKIntegration.Core): the listener FuelSDK answers through.
using System.Collections.Generic;
using FuelSDKIntegration.Structures;

namespace FuelSDKIntegration.Core
{
    /// <summary>The game's listener derives from this; FuelSDK answers each request with one call, on a later frame.</summary>
    public abstract class FuelSDKListener
    {
        /// <summary>Answers FuelSDK.GetEvents.</summary>
        public virtual void OnEventsReceived(List<IgniteEvent> events) { }

        /// <summary>Answers FuelSDK.JoinEvent; false once the event is not running.</summary>
        public virtual void OnEventJoined(string eventId, bool success) { }

        /// <summary>Answers FuelSDK.GetLeaderBoard; eventData.activity holds the IgniteLeaderBoard.</summary>
        public virtual void OnLeaderBoardReceived(IgniteEvent eventData) { }

        /// <summary>Answers FuelSDK.SyncVirtualGoods: the prizes won and not yet acknowledged.</summary>
        public virtual void OnVirtualGoodsReceived(string tag, List<VirtualGoodData> virtualGoods) { }

        /// <summary>Answers FuelSDK.AcknowledgeVirtualGoods when every token was a prize not yet acknowledged.</summary>
        public virtual void OnVirtualGoodsConsumed(string tag) { }

        public virtual void OnVirtualGoodsError(string tag, string description) { }

        /// <summary>Answers FuelSDK.RequestUpdateUserInfo; false when the nickname is refused.</summary>
        public virtual void OnUserUpdated(bool success) { }
    }
}
