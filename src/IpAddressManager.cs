using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tells which kind of user this device is, from its public address, and keeps the server's time.
/// Devices whose address is in the LocalIpAddresses setting are Local (testers), every other
/// device with a connection is Live; without a connection the type stays None and callers retry
/// through CheckForLocalUser. The addresses asked (IpAddressUrl, ServerTimeUrl) come from the
/// KeyManager settings; when a setting is empty nothing is asked, and the device clock is used.
/// </summary>
public class IpAddressManager : Singleton<IpAddressManager>
{
    public enum GameUser
    {
        None,
        Live,
        Local,
        Internet,
        Online
    }

    public GameUser gameUserType = GameUser.None;

    /// <summary>
    /// The device's public address as IpAddressUrl answered it; empty while unknown.
    /// </summary>
    public string IpAddress = string.Empty;

    /// <summary>
    /// True until a server time has been fetched; GetCurrentServerTime then gives the device's
    /// unbiased clock in UTC.
    /// </summary>
    public bool isLocalTimeUsed = true;

    /// <summary>
    /// Raised when the user type changes, so the server clients are rebuilt for it.
    /// </summary>
    public static event Action OnIpAddressFetched;

    private DateTime serverTimeAtFetch;
    private float realtimeAtFetch;
    private bool isChecking = false;

    void Start()
    {
        StartCoroutine(CheckForLocalUser(null));
    }

    /// <summary>
    /// Works out the user type (and the server time) and passes the type to the callback, which
    /// may be null. A check already running is waited for instead of asking again.
    /// </summary>
    public IEnumerator CheckForLocalUser(Action<GameUser> callback)
    {
        if (isChecking)
        {
            while (isChecking)
                yield return null;
        }
        else if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            isChecking = true;
            GameUser previousType = gameUserType;

            string ipAddressUrl = KeyManager.Instance.GetFieldValue_string("IpAddressUrl", string.Empty);
            if (string.IsNullOrEmpty(ipAddressUrl))
            {
                gameUserType = GameUser.Live;
            }
            else
            {
                WWW www = new WWW(ipAddressUrl);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    IpAddress = www.text.Trim();
                    gameUserType = IsLocalAddress(IpAddress) ? GameUser.Local : GameUser.Live;
                }
            }

            string serverTimeUrl = KeyManager.Instance.GetFieldValue_string("ServerTimeUrl", string.Empty);
            if (!string.IsNullOrEmpty(serverTimeUrl))
            {
                WWW www = new WWW(serverTimeUrl);
                yield return www;
                DateTime serverTime;
                if (string.IsNullOrEmpty(www.error) && DateTime.TryParse(www.text.Trim(), out serverTime))
                {
                    serverTimeAtFetch = serverTime;
                    realtimeAtFetch = Time.realtimeSinceStartup;
                    isLocalTimeUsed = false;
                }
            }

            isChecking = false;

            if (gameUserType != previousType && OnIpAddressFetched != null)
                OnIpAddressFetched();
        }

        if (callback != null)
            callback(gameUserType);
    }

    /// <summary>
    /// The server's time (UTC), advanced by the time passed since it was fetched; the device's
    /// unbiased clock in UTC while no server time is known.
    /// </summary>
    public DateTime GetCurrentServerTime()
    {
        if (isLocalTimeUsed)
            return UnbiasedTime.Instance.Now().ToUniversalTime();
        return serverTimeAtFetch.AddSeconds(Time.realtimeSinceStartup - realtimeAtFetch);
    }

    private bool IsLocalAddress(string ipAddress)
    {
        string localAddresses = KeyManager.Instance.GetFieldValue_string("LocalIpAddresses", string.Empty);
        foreach (string address in localAddresses.Split(','))
        {
            if (address.Trim().Length > 0 && address.Trim() == ipAddress)
                return true;
        }
        return false;
    }
}
