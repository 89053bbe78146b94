/*
 * Logs the name of each link clicked in the TextPic on this object, listening only while enabled;
 * Awake finds it before OnEnable subscribes.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
public class testHref : MonoBehaviour
{
    public TextPic textPic;
    void Awake()
    {
        textPic = this.GetComponent<TextPic>();

    }

    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}
