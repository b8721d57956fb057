/*
 * Debug cheat panel driven by the numeric keypad. Keypad1 and Keypad2 step the selected option
 * backward or forward, wrapping around. Keypad6 and Keypad3 call the action registered for that
 * option with increase true or false and a value of 1. Start registers only SUNSETS, which maps to
 * a coin change, so the other options do nothing when triggered.
 */
using ElmeNex.BubbleShooter.Internal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheatsManager : MonoBehaviour {
    public enum OPTION
    {
        NONE =0,
        SUNSETS,
        LIFES,
        MAX_OPTIONS,
    }

    private OPTION option = OPTION.NONE;

    /// <summary>
    /// Keyed by Enum so any enum value can register a handler, but lookups only ever use OPTION
    /// values.
    /// </summary>
    private Dictionary<Enum, Action<bool,int>> functions = new Dictionary<Enum, Action<bool,int>>();

    private void Start()
    {
        functions.Add(OPTION.SUNSETS, CheatCoins);
    }
    /// <summary>
    /// Reads the stored coin count, adds or subtracts value, and floors the result at 0 before
    /// saving it back.
    /// </summary>
    public static void CheatCoins(bool increase,int value)
    {
        PersistentDataSystem pd = SingletonGameObject<PersistentDataSystem>.Instance;
        int coins = pd.GetCoins();
        if (increase)
        {
            coins += value;
        }
        else
        {
            coins -= value;
        }
        coins = Mathf.Clamp(coins, 0, int.MaxValue);
        pd.SetCurrencyAmount(coins);
        Debug.Log("Current Coins:" + coins);
        
    }

    private void Update () {
        int curEnum = (int)option;
        bool changedOption = false;
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            curEnum--;
            changedOption = true;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            curEnum++;
            changedOption = true;
        }
        // Wraps the index. From LIFES (2), stepping up gives 3, which equals MAX_OPTIONS and goes
        // back to NONE. From NONE, stepping down gives -1, which goes to LIFES.
        if (curEnum == (int)OPTION.MAX_OPTIONS)
        {
            curEnum = (int)OPTION.NONE;
        }else if(curEnum <0)
        {
            curEnum = (int)OPTION.MAX_OPTIONS -1;
        }
        option = (OPTION)curEnum;
        if (changedOption)
        {
            Debug.Log("Cheat:" + option);
        }
        // Only options with an entry in functions act here, so with NONE or LIFES selected these
        // keys are ignored.
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            if (functions.ContainsKey(option))
            {
                functions[option](true,1);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            if (functions.ContainsKey(option))
            {
                functions[option](false,1);
            }
        }
    }
}
