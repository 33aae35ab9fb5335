/*
 * Serializable holder of one channel id, returned by SDKConfigSO.Current.
 */
using System;
using UnityEngine;

[Serializable]
public class SDKConfig
{
    public int quDaoID;
}
