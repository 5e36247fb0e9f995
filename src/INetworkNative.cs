using System;
using UnityEngine.UI;

namespace Dordevel
{
    /// <summary>
    /// What a network offers for native ads.
    /// </summary>
    public interface INetworkNative
    {
        void OnInitNative();
        void LoadNative();
        bool IsSupported();
        void OnUpdateNative();
        bool IsNativeLoaded();
        Action ShowNative(Image icon, Text label);
    }
}
