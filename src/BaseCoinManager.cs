/*
 * Keeps a player's coin count in an ObscuredInt, persists it in PlayerPrefs under a configurable
 * key and raises NumCoinsChanged after every load or save. Add, Set and Subtract all save their
 * changes through Save, while the infinite-coins flag turns them into no-ops, with Subtract
 * reporting success.
 */
using UnityEngine;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseCoinManager : MonoBehaviour {

    /// <summary>
    /// Value shown while hasInfiniteCoins is set; CheckCoins puts it in numCoins without saving it.
    /// </summary>
    public const int INFINITE = 100000;
    
    private int DEFAULT_STARTING_COINS = 10;
    public string LOCAL_NUM_COINS_KEY = string.Empty;

    public System.Action NumCoinsChanged = delegate { };

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool hasInfiniteCoins = false;
    protected ObscuredInt numCoins;

    protected void Initialize( int defaultCoins, string ppKey )
    {
        DEFAULT_STARTING_COINS = defaultCoins;
        LOCAL_NUM_COINS_KEY = ppKey;

        MyInitialize();
    }

    private void MyInitialize()
    {
        numCoins = PlayerPrefs.GetInt(LOCAL_NUM_COINS_KEY, DEFAULT_STARTING_COINS);

        NumCoinsChanged();
    }

    void Awake()
    {
        MyInitialize();
    }

    public void CheckCoins()
    {
        if( hasInfiniteCoins ) {
            numCoins = INFINITE;
            NumCoinsChanged();
        }
    }

    public void Add( int value )
    {
        if ( hasInfiniteCoins ) {
            WelrinorLog.Dbg( "Infinite coins: Not adding any coins" );
            return;
        }

        // Zero or negative amounts are ignored, so nothing is saved and no change event fires.
        if ( value > 0 )
        {
            numCoins += value;
            Save();
        }
    }

    public void Set( int value )
    {
        if ( hasInfiniteCoins ) {
            WelrinorLog.Dbg( "Infinite coins: Not etting any coins" );
            return;
        }

        if ( value > 0 )
        {
            numCoins = value;
            Save();
        }
    }

    public bool Subtract( int value )
    {
        if ( hasInfiniteCoins ) {
            return true;
        }

        // Example: with 5 coins, Subtract(7) returns false and leaves 5, while Subtract(5) leaves
        // 0 and returns true.
        if ( numCoins >= value )
        {
            numCoins -= value;
            Save();

            return true;
        }

        return false;
    }
    
    public int GetCoins()
    {
        return numCoins;
    }

    protected virtual void Save()
    {
        PlayerPrefs.SetInt(LOCAL_NUM_COINS_KEY, numCoins);

        NumCoinsChanged();
    }
}
