using UnityEngine;

public class liusu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 隐私外链
    /// </summary>
    public void YinSi()
    {
        // Passes "YinSi" to the native Android helper, which opens the privacy page.
        CallAndroidUtil.GetInstance.CallAndroid("YinSi");
    }
}
