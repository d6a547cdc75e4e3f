/*
 * A snapshot of the player's gems, lives, spins and purchased boosts. Initialize copies these from
 * ItemManager and, when one exists, from the BoostManager. ToJson writes the snapshot with the
 * serializer that skips null members.
 */
using Welrinor;
using Welrinor.Mogas.API;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Welrinor{
    public class GameStoreData
    {
        public long Gems {get;set;}
        public long Life {get;set;}
        public long Spin {get;set;}
        public Dictionary<BoostType, int> Boosts {get;set;}

        public void Initialize()
        {
            Gems = ItemManager.Gems;
            Life = ItemManager.Lifes;
            Spin = ItemManager.Spins;
            if (WelrinorSingleton<BoostManager>.HasInstance)
            {
                // Without a BoostManager, Boosts stays null and the ignore-null serializer in
                // ToJson leaves it out of the JSON.
                Boosts = WelrinorSingleton<BoostManager>.Instance.boostPurchased;
            }
        }

        public static void LoadedFromCloud(GameStoreData cloud)
        {

        }

        public string ToJson(Newtonsoft.Json.Formatting format = Newtonsoft.Json.Formatting.None)
        {
            return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
        }
    }
}
