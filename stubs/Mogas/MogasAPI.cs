// Stand-in for the game company's online service API (Welrinor.Mogas.API): offline, nothing is
// fetched; purchase validation answers "not valid" unless a test sets
// MogasPurchaseValidator.TestValid; conversion reports are logged.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Welrinor.Mogas.API
{
    public class MogasAPI : WelrinorSingleton<MogasAPI>
    {
        public void Initialize()
        {
            Debug.Log("MogasAPI.Initialize: offline");
        }
    }

    public class MogasUserPurchases
    {
        public float TierValue;
    }

    public class MogasAPIUserDeviceManager : WelrinorSingleton<MogasAPIUserDeviceManager>
    {
        // Nothing is ever fetched.
        public ConfigDownloader.Config lastFetchConfig;
        public MogasUserPurchases lastFetchPurchases;
    }

    public class MogasPurchaseValidator : WelrinorSingleton<MogasPurchaseValidator>
    {
        public class MogasValidationResult
        {
            public class ServerData
            {
                public bool IsTest;
            }

            public int Status;
            public string ErrorMessage;
            public object MyData;
            public ServerData Data;

            public bool IsSuccess
            {
                get { return Status == 0; }
            }

            public bool IsTest
            {
                get { return Data != null && Data.IsTest; }
            }

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        // Test switch: validations answer valid.
        public static bool TestValid { get; set; }

        public void Initialize()
        {
            Debug.Log("MogasPurchaseValidator.Initialize");
        }

        public void ValidatePurchaseGoogle(string transactionId, string originalJson, string signature, string androidId,
            string productId, float price, string currency, Action<MogasValidationResult> callback,
            int level, int maxLevel, string extra, object myData)
        {
            MogasValidationResult result = new MogasValidationResult();
            result.MyData = myData;
            if (!TestValid)
            {
                result.Status = 1;
                result.ErrorMessage = "Purchase not valid";
            }
            Debug.Log("MogasPurchaseValidator " + productId + " " + transactionId + ": " + (result.IsSuccess ? "valid" : "not valid"));
            callback(result);
        }
    }

    public static class AdWordsConversionTrackingIOS
    {
        public static void AdwordsConversionTrackingInit(string conversionId, string label, string value, bool repeatable)
        {
            Record("init " + conversionId + "/" + label + "/" + value);
        }

        public static void reportWithConversionID(string conversionId, string value, bool repeatable)
        {
            Record("report " + conversionId + "/" + value);
        }

        private static void Record(string report)
        {
            Debug.Log("AdWords conversion " + report);
        }
    }
}
