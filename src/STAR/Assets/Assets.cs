/*
 * Package load states and the asset system's interfaces. Packages carry reference counts, load,
 * stop and update control, and asset lookup by name. Asset objects are opened and closed per
 * listener. Listener interfaces are told when an asset or package has loaded, or when a package's
 * state changes.
 */
using System;
using UnityEngine;

namespace STAR.Assets
{
    public enum EPackageState
    {
        NotAuto = 0,// 在加入的时候只设置，表示该值是不自动加载的
        None,       // 还没有开始初始化
        Waiting,    // 已到开始加载时间，但由于队列已达限制而继续当队列中等待
        Loading,    // 正在下载
        Loaded,     // 下载到AssetBundle对象，还没有解包
        Error,      // 下载过程中出错，此时应认为还没有资源所在的文件夹已失效
        Closed,     // 已经Close
        /// <summary>
        /// _ELEM_COUNT_ equals 7, the number of states before it.
        /// </summary>
        _ELEM_COUNT_,
    }

    public interface IAssetListener
    {
        void OnAssetObjectLoaded(IAssetObject asset);
    }
    public interface IAssetObject
    {
        string name { get; }
        IPackage package { get; }
        void Cleanup();
        bool Open(IAssetListener listener);
        void Close(IAssetListener listener);
    }

    public interface IPackage
    {
        string name { get; }
        EPackageState state { get; }
        int priority { get; }
        float progress { get; }
        Int64 wantedSize { get; }
        Int64 AddReference();
        Int64 RemoveReference();
        void Cleanup();
        bool WaitForLoad();
        bool Load();
        bool Stop();
        bool Update();
        UnityEngine.Object LoadAsset(string name);
        void AddListener(IPackageListener l);
        void AddStateListener(IPackageStateListener l);
    }

    public interface IPackageListener
    {
        void OnPackageLoaded(IPackage package);
    }

    public interface IPackageStateListener
    {
        /// <summary>
        /// prevState gives the state before the change; the new one is read from package.state.
        /// </summary>
        void OnPackageStateChanged(IPackage package, EPackageState prevState);
    } 
}
