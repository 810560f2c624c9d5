using System;

using UnityEngine;

namespace GoogleMobileAds.Api {
    /// <summary>
    /// Represents the event arguments of an ad load failed event.
    /// </summary>
    public class AdFailedToLoadEventArgs : System.EventArgs {
        /// <summary>
        /// Gets the description of the error.
        /// </summary>
        public string Message { get; set; }
    }
}
