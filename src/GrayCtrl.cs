/*
 * Switches a UI Graphic between its own material and a shared gray material that is loaded once
 * from the material folder. Awake records the original material and starts the shared load if no
 * gray material exists yet. When the load completes it stores the material in the static field and
 * refreshes this instance; SetGrayEnable and OnEnable also refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

[ExecuteAlways]
public class GrayCtrl : MonoBehaviour
{
    public Material originalMat;
    public static Material _grayMat;
    private static AssetOperationHandle _handler;

    private Graphic _target;

    [SerializeField]
    private bool _grayEnable;

    private void Awake()
    {
        _target = this.GetComponent<Graphic>();
        // Recorded once in Awake, this is the material that Refresh restores when gray is turned
        // off.
        originalMat = _target.material;

        if (_grayMat == null)
            StartDownload();
    }

    private void StartDownload()
    {
        if (_handler == null)
            _handler = ResManager.Instance.LoadAsync_ManualRelease<UnityEngine.Material>(ResDefine.Material + "/UI_Default_Gray.mat");
        // The load is shared: each instance made while it runs adds its own refresh to it.
        _handler.Completed += (asset =>
        {
            _grayMat = asset.AssetObject as UnityEngine.Material;
            Refresh();
        });
    }

    public void SetGrayEnable(bool enable)
    {
        _grayEnable = enable;
        Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }
    
    public void Refresh()
    {
        // Before the gray material loads, or while the object is inactive, nothing changes;
        // OnEnable and the load callback apply the state later.
        if (_grayMat == null || !this.gameObject.activeInHierarchy)
            return;

        _target.material = _grayEnable ? _grayMat : originalMat;
    }
}
