/*
 * On start, registers test device ids with the Audience Network ad settings, including this
 * Android device's id, computed as the uppercase MD5 hex of its android_id.
 */
using UnityEngine;

public class FbAddTestDevices : MonoBehaviour {
    private void Start() {
        AddTestDevices();
    }

    private void AddTestDevices() {
        Debug.Log("-- Adding audience network test devices ---");
        AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_HASH_1");
        AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_HASH_2");
        AudienceNetwork.AdSettings.AddTestDevice(GetAndroidAdMobID());
    }

    public static string GetAndroidAdMobID() {
        // Calls the Android method Settings.Secure.getString(contentResolver, "android_id")
        // through Unity's Java bridge, using the current activity's content resolver.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaObject secure = new AndroidJavaObject("android.provider.Settings$Secure");
        string deviceId = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return Md5Sum(deviceId).ToUpper();
    }

    public static string Md5Sum(string strToEncrypt) {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 =
            new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        // Each byte becomes two lowercase hex digits, with a leading zero where needed (0x0A
        // becomes "0a"). The 16-byte hash therefore already gives 32 characters, and the final
        // PadLeft leaves it unchanged.
        for (int i = 0; i < hashBytes.Length; i++) {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
