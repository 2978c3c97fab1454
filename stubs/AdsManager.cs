// Stand-in for the ad service, which is not rebuilt: no ad network; an interstitial is only reported.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager _adsManager;

    private void Awake()
    {
        _adsManager = this;
    }

    public void interstitialAd()
    {
        Console.WriteLine("ad: an interstitial would show here");
    }
}
