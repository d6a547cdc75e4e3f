// Stand-in for the Google Analytics plug-in (SA.Analytics.Google): each hit is recorded in
// Manager.Client.Hits and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Analytics.Google
{
    public enum HitType { Event, Campaign, Transaction, Item }

    public static class Manager
    {
        private static readonly Client client = new Client();

        public static Client Client
        {
            get { return client; }
        }
    }

    public class Client
    {
        public readonly List<string> Hits = new List<string>();
        private string pending;

        private void Record(string hit)
        {
            Hits.Add(hit);
            Debug.Log("GA hit: " + hit);
        }

        public void SendEventHit(string category, string action, string label = null, int value = -1, bool interactionHit = true)
        {
            Record(HitType.Event + " " + category + "/" + action + "/" + label + "/" + value);
        }

        public void SendTransactionHit(string transactionId, string affiliation, string currency, float total, float tax, float shipping)
        {
            Record(HitType.Transaction + " " + transactionId + "/" + affiliation + "/" + total + " " + currency);
        }

        public void SendItemHit(string transactionId, string name, string sku, float price, int quantity, string category, string currency)
        {
            Record(HitType.Item + " " + transactionId + "/" + sku + "/" + name + "/" + price + " " + currency + " x" + quantity + "/" + category);
        }

        // A hit built in steps: CreateHit, Set..., Send.
        public void CreateHit(HitType type)
        {
            pending = type.ToString();
        }

        public void SetCampaignSource(string source)
        {
            pending += " source=" + source;
        }

        public void SetCampaignName(string name)
        {
            pending += " name=" + name;
        }

        public void Send()
        {
            if (pending == null) return;
            Record(pending);
            pending = null;
        }
    }
}
