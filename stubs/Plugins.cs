// Stand-ins for the engine plug-ins the scripts use, each doing the small part they call:
// Unity UI Extensions (HorizontalScrollSnap, TextPic with href clicks), Control Freak 2's
// TouchTrackPad, the RCC car controller (engine on/off), the Emerald animal AI (roaming on/off) and
// a rewarded-video ad (a blank "video" that raises its reward event).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    /// <summary>Pages of a horizontal scroll list; pages are the content's children.</summary>
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public ScrollRect _scroll_rect;
        public int _currentPage;
        public int pages { get; private set; }
        public void UpdateLayout()
        {
            pages = _scroll_rect.content.childCount;
            for (int i = 0; i < pages; i++) ((RectTransform)_scroll_rect.content.GetChild(i)).anchoredPosition = new Vector2(i * 300, 0);
            if (_currentPage >= pages) _currentPage = System.Math.Max(0, pages - 1);
        }
    }

    /// <summary>A text with inline links: a click on a link raises onHrefClick with its name.</summary>
    public class TextPic : Text, IPointerClickHandler
    {
        public class HrefClickEvent : UnityEvent<string> { }
        public HrefClickEvent onHrefClick { get; set; } = new HrefClickEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            var m = System.Text.RegularExpressions.Regex.Match(text, "<a href=([^>\\n\\s]+)>");
            if (m.Success) onHrefClick.Invoke(m.Groups[1].Value);
        }
    }
}

namespace ControlFreak2
{
    public class TouchTrackPad : MonoBehaviour { }
}

/// <summary>Car controller: only the engine switch the scripts use.</summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool engineRunning;
    public void KillOrStartEngine() { engineRunning = !engineRunning; }
}

/// <summary>Animal AI: roams while enabled; Start restarts its roaming.</summary>
public class Emerald_Animal_AI : MonoBehaviour
{
    public int starts;
    public void Start() { starts++; }
}

/// <summary>Rewarded-video ad stand-in: a tap plays a blank "video" for a few seconds and then
/// raises onReward, which the scene wires to the game's reward.</summary>
public class RewardedVideoAd : MonoBehaviour, IPointerClickHandler
{
    public float videoSeconds = 3;
    public UnityEvent onReward = new UnityEvent();
    bool playing;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (playing) return;
        playing = true;
        Debug.Log("Ad: playing video (blank stand-in)");
        Invoke("Finish", videoSeconds);
    }
    void Finish()
    {
        playing = false;
        Debug.Log("Ad: video finished, reward granted");
        onReward.Invoke();
    }
}
