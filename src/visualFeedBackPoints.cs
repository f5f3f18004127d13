using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class visualFeedBackPoints : MonoBehaviour
{
    
    public bool bTime;
    TextMeshPro tmpValue;

    
    public int value;

    public float bonusZoom;

    /// <summary>
    /// Shared by every popup. Each new one waits 0.075 s longer than those still alive and gives
    /// the time back when it ends or is disabled, so simultaneous popups appear one after another.
    /// </summary>
    public static float _waitNext;
    public float myWaitNext;
    bool bWaitTaken;
    private void OnEnable()
    {
        tmpValue = this.gameObject.GetComponent<TextMeshPro>();

        StartCoroutine("lifeAndDeathValue");
    }

    IEnumerator lifeAndDeathValue()
    {
        this.gameObject.transform.localScale = Vector3.zero;
        bonusZoom = 1f;
        // value is read only after this frame, so it can be set just after the object is enabled.
        yield return null;
        if (value >= 5) bonusZoom = 1.25f;
        if (value >10) bonusZoom = 1.5f;
        if (value >20) bonusZoom = 2f;
        myWaitNext = _waitNext;
        _waitNext += 0.075f;
        bWaitTaken = true;
        yield return new WaitForSeconds(myWaitNext);
        tmpValue.text = value.ToString();
        // Zero counts as not positive: it is shown in red with no plus sign.
        if (value > 0)
        {
            tmpValue.color = Color.black;
            tmpValue.text = "+" + tmpValue.text;
        }
        else
        {
            tmpValue.color = Color.red;
        }
        if (bTime)
            tmpValue.text = tmpValue.text + " sec";

        tmpValue.alpha = 1f;

        float percent = 0f;
        // There are three 0.5 s phases at 2 * deltaTime: grow while rising 40 units/s, stay at full
        // size while still rising 40 units/s, then fade while rising 20 units/s.
        while (percent <1f)
        {
            this.gameObject.transform.localScale = bonusZoom*Vector3.one * percent;
            percent += 2f * Time.deltaTime;
            this.gameObject.transform.localPosition += new Vector3(0f, 40f * Time.deltaTime, 0f);
            yield return null;
        }
        this.gameObject.transform.localScale = bonusZoom*Vector3.one;
        while (percent > 1f) percent--;

        while (percent < 1f)
        {
            
            percent += 2f * Time.deltaTime;
            this.gameObject.transform.localPosition += new Vector3(0f, 40f * Time.deltaTime, 0f);
            yield return null;
        }

        while (percent > 1f) percent--;
        while (percent < 1f)
        {
            tmpValue.alpha = 1f - percent;
            percent += 2f * Time.deltaTime;
            this.gameObject.transform.localPosition += new Vector3(0f, 20f * Time.deltaTime, 0f);
            yield return null;
        }

        tmpValue.alpha = 0f;
        _waitNext -= 0.075f;
        bWaitTaken = false;
        Destroy(this.gameObject);
    }

    private void OnDisable()
    {
        if (bWaitTaken)
            _waitNext -= 0.075f;
        bWaitTaken = false;
    }

}
