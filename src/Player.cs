/*
 * Keeps the player's level and the stars earned toward the next level, shows them in a slider and
 * text, and saves both through file. Level n needs stars[n - 1]. addExp adds stars; on reaching
 * the threshold it raises the level, starts the NewLevel celebration, places orders, unlocks shop
 * items and re-adds the overflow. destroy ends the celebration, and at level 9 it opens the rate
 * prompt, whose two buttons both lead to rateCombine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Player : MonoBehaviour
{


    [System.Serializable]
    public struct level
    {

        public string[] name;


    }

    [System.Serializable]
    public struct player
    {
        public int currentlevel;
        public int currentStars;
        public int[] stars;
        public level[] level;
    }

    public player _player;
    public GameObject playerlevel;
    public GameObject camera;
    public GameObject levelupscreen;
    public GameObject MainCanvas;
    public GameObject Shop;
    public GameObject Setting;
    public GameObject tutorial;
    public GameObject ratebtn;
    public GameObject levelupcamera;
    public Text leveltext;
    public Text exptext;
    public Text rateus;
    public FarmOrders farmorders;
    public ParticleSystem[] particles;
    public Image[] stars;
    public Storeitems file;

    GameManager gm;
    Vector3 screenPosition;
    int extraexp;
    float delay;
    float time = 1f;
    float add = 0.5f;
    void Start()
    {
        screenPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, Camera.main.nearClipPlane + 20)); //local x and y is in display Pixel

        gm = GetComponent<GameManager>();
        // The PlayerPrefs key only marks that saved values exist; on the first run the inspector's
        // level is shown and saved with zero stars.
        if (PlayerPrefs.HasKey("_Player"))
        {
            _player.currentlevel = file.Load("playerlevel");
            _player.currentStars = file.Load("currentstars");
            leveltext.text = _player.currentlevel.ToString();
            playerlevel.GetComponent<Slider>().maxValue = _player.stars[_player.currentlevel - 1];
            playerlevel.GetComponent<Slider>().value = _player.currentStars;
            
        }
        else
        {
            leveltext.text = _player.currentlevel.ToString();
            playerlevel.GetComponent<Slider>().maxValue = _player.stars[_player.currentlevel - 1];
            playerlevel.GetComponent<Slider>().value = _player.currentStars;
            PlayerPrefs.SetInt("_Player", 1);
            file.Save("playerlevel", _player.currentlevel);
            file.Save("currentstars", 0);
        }
        exptext.text = _player.currentStars + " / " + _player.stars[_player.currentlevel - 1];
    }

    public void addExp(int exp)
    {
        // Returns early once the level is beyond level.Length and the stars equal
        // stars[currentlevel].
        if (_player.currentlevel >= _player.level.Length + 1 && _player.currentStars == _player.stars[_player.currentlevel])
        {
            print("max" );
            return;
        }

        // extraexp is how far the total overshoots this level's threshold. With 80 of 100 stars,
        // adding 50 gives 30, so the level rises and 30 is added on the next level. Adding 10
        // gives -20, so the slider only fills to 90.
        extraexp = (exp + _player.currentStars) - (int)playerlevel.GetComponent<Slider>().maxValue;
        // Levels only rise while currentlevel is below level.Length; at the last level every star
        // goes to the else branch, even past the threshold.
        if (_player.currentlevel < _player.level.Length && extraexp >= 0)
        {
            StartCoroutine("NewLevel");
            exp = exp - extraexp;
            _player.currentStars += exp;
            playerlevel.GetComponent<Slider>().value = 0;
            _player.currentlevel++;
            playerlevel.GetComponent<Slider>().maxValue = _player.stars[_player.currentlevel - 1];
            leveltext.text = _player.currentlevel.ToString();
            _player.currentStars = 0;
            exptext.text = _player.currentStars + " / " + _player.stars[_player.currentlevel - 1];
            farmorders.placingOrders();
            gm.Shop.GetComponent<Shop>().NewUnlocks();
            // The recursive call runs before the saves below and shares _player, so the saves
            // store the final level and stars after all chained level-ups.
            addExp(extraexp);
            file.Save("playerlevel", _player.currentlevel);
            file.Save("currentstars", _player.currentStars);
        }
        else
        {
            _player.currentStars += exp;
            // The slider climbs to the new value over one second, and the text follows it on every
            // tween update.
            playerlevel.GetComponent<Slider>().DOValue(_player.currentStars,1).OnUpdate(() =>
            {
                exptext.text = ((int)playerlevel.GetComponent<Slider>().value) + " / " + _player.stars[_player.currentlevel - 1];
            });
         file.Save("currentstars", _player.currentStars);
        }
        exptext.text = _player.currentStars + " / " + _player.stars[_player.currentlevel - 1];
    }

    IEnumerator NewLevel()
    {
        Setting.GetComponent<Button>().interactable = false;
        Shop.GetComponent<Button>().interactable = false;
        gm.DefaultTouch();
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].DOFade(0, 0);
            stars[i].rectTransform.DOScale(5, 0);
        }
        yield return new WaitForSeconds(0.5f);
        gm.Camera.GetComponent<TouchCamera>().enabled = false;
        gm._Gameplay.enabled = false;
        gm.Exp.enabled = false;
        this.camera.GetComponent<AudioSource>().enabled = false;
        this.camera.GetComponent<TouchCamera>().enabled = false;
        levelupcamera.SetActive(true);

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play(true);
        }
        delay = 0;
        // Each star fades in and shrinks from scale 5 to 1 over time (1 s), starting add (0.5 s)
        // after the previous one, so three stars start at 0, 0.5 and 1.0 s; the fireworks sound
        // plays at once without waiting for them.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].DOFade(1, time).SetDelay(delay);
            stars[i].rectTransform.DOScale(1, time).SetDelay(delay).SetEase(Ease.InQuad);
            delay += add;
        }
        gm.audio.PlayOneShot(gm.fireworks);
    }

   public  void destroy()
    {
        gm.audio.Stop();
        this.camera.GetComponent<AudioSource>().enabled = true;
        this.camera.GetComponent<TouchCamera>().enabled = true;
        levelupcamera.SetActive(false);
        Setting.GetComponent<Button>().interactable = true;
        Shop.GetComponent<Button>().interactable = true;
        gm.DefaultTouch();
        // At level 9 the rate prompt and both tutorial children show, and the shop button stays
        // disabled until rateCombine turns it back on.
        if(_player.currentlevel == 9)
        {
            RateUs();
            tutorial.transform.GetChild(0).gameObject.SetActive(true);
            tutorial.transform.GetChild(1).gameObject.SetActive(true);
            Shop.GetComponent<Button>().interactable = false;
        }
    }
    public void ExtraEXP()
    {
        // A zero-duration slider tween resets the slider to 0. Its OnComplete raises the level and
        // re-adds extraexp from the last addExp, like addExp's level-up branch but without
        // starting NewLevel.
        playerlevel.GetComponent<Slider>().DOValue(0, 0).SetEase(Ease.Linear).OnComplete(() =>
        {
            _player.currentlevel++;
            playerlevel.GetComponent<Slider>().maxValue = _player.stars[_player.currentlevel - 1];
            leveltext.text = _player.currentlevel.ToString();
            _player.currentStars = 0;
            exptext.text = _player.currentStars + " / " + _player.stars[_player.currentlevel - 1];
            addExp(extraexp);
            farmorders.placingOrders();
            gm.Shop.GetComponent<Shop>().NewUnlocks();
            file.Save("playerlevel", _player.currentlevel);
            file.Save("currentstars", _player.currentStars);

        });
    }

    public void RateUs()
    {
        // The panel slides to the anchor origin over 0.5 s and the message types out over 1 s
        // after a 0.5 s delay; only then does the rate button appear.
        tutorial.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f);
        tutorial.SetActive(true);
        tutorial.transform.GetChild(1).gameObject.SetActive(true);
        rateus.DOText("Do you like Farmer Life? then help to make it more popular by giving it a good rating!", 1).OnComplete(() =>
        {
            ratebtn.SetActive(true);

        }).SetDelay(0.5f);
    }
    public void RateUsLater()
    {
        rateCombine();
    }
    void rateCombine()
    {
        Shop.GetComponent<Button>().interactable = true;
        // RateNow and RateUsLater both land here. At level 5 the prompt button is emptied and
        // hidden, and the tutorial's NewLevel button is rewired to Tutorial.tutorial; at level 9
        // the panel hides.
        if (_player.currentlevel == 5)
        {
            ratebtn.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            ratebtn.SetActive(false);
            GetComponent<Tutorial>().NewLevel.GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Tutorial>().NewLevel.GetComponent<Button>().onClick.AddListener(GetComponent<Tutorial>().tutorial);
          

        }
        else if (_player.currentlevel == 9)
        {
            tutorial.SetActive(false);
        }
    }
    public void RateNow()
    {
     rateCombine();

    }
}
