/*
 * Event arguments that carry one settable Message string describing why an ad failed to load.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {
        }

        /// <summary>
        /// Stays null unless a caller assigns it, because the constructor sets nothing.
        /// </summary>
        public string Message { get; set; }
    }
} // namespace GoogleMobileAds
