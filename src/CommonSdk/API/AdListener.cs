using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonSdk.API
{
    /// <summary>
    /// Hears one ad slot's events. A failed load raises OnAdFailedLoAd so that AdCommonManager
    /// tries the next network; IsLoading and IsLoadSuccess follow the events.
    /// </summary>
    public class AdListener
    {
        public event EventHandler OnAdFailedLoAd;
        private bool loading;
        private bool loadSuccess;

        // The priority list used when the configuration has none.
        public virtual List<string> GetDefaultPriorityAd()
        {
            return null;
        }

        public bool IsLoading()
        {
            return loading;
        }

        public bool IsLoadSuccess()
        {
            return loadSuccess;
        }

        public virtual void OnStartLoad()
        {
            loading = true;
            loadSuccess = false;
        }

        public virtual void OnAdLoad()
        {
            loading = false;
            loadSuccess = true;
        }

        // Still loading: the next network is tried.
        public virtual void OnAdFailed(string message)
        {
            Debug.Log("Ad failed to load: " + message);
            if (OnAdFailedLoAd != null)
            {
                OnAdFailedLoAd(this, EventArgs.Empty);
            }
        }

        // Every network failed, or the list said none.
        public virtual void OnNoshow()
        {
            loading = false;
            loadSuccess = false;
        }

        // A shown ad is used up.
        public virtual void OnAdShow()
        {
            loadSuccess = false;
        }

        public virtual void OnAdClose()
        {
            loadSuccess = false;
        }

        public virtual void OnAdClicked()
        {
        }

        public virtual void OnRewardAdCompleted()
        {
        }
    }
}
