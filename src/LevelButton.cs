/*
 * Builds one entry of a level list. Initialize stores the level's identifier and callback, fills
 * the title and solved texts, and picks either cupcake or special-level art. It then lays the
 * scrambled word out in a ring on the cupcake and dims and disables the entry when the level is
 * locked. CreateWord has to run before the locked branch, because that branch dims the letter
 * images it creates. OnButtonPressed later hands the stored identifier back to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public delegate void OnLevelButtonPressed(string _identifier);

public class LevelButton : MonoBehaviour
{
    public Text txtLevel = null;
    public Text txtSolved = null;

    public GameObject play = null;
    public GameObject locked = null;
    public Image cupCake = null;
    public Image specialLevel = null;

    /// <summary>
    /// Filled by CreateWord with one Image per letter. It stays null until Initialize has run.
    /// </summary>
    List<Image> m_letterImages = null;

    OnLevelButtonPressed m_callback = null;
    string m_levelIdentifier = string.Empty;

    public void Initialize(LevelData _levelData, Sprite _cupCake, Sprite[] _letters, OnLevelButtonPressed _callback)
    {
        m_levelIdentifier = _levelData.identifier;
        m_callback = _callback;

        // Special levels show a fixed title instead of their own name.
        txtLevel.text = _levelData.specialLevel ? "Special Level" : _levelData.name;
        txtSolved.text = _levelData.solved ? "SOLVED" : "NOT SOLVED";

        cupCake.sprite = _cupCake;
        specialLevel.gameObject.SetActive(_levelData.specialLevel);
        cupCake.gameObject.SetActive(!_levelData.specialLevel);

        CreateWord(GameUtils.ScrambleWord(_levelData.word), _letters);

        // This local hides the field of the same name, so the next lines reach the GameObject
        // field through this.
        bool locked = !_levelData.unlocked;

        play.SetActive(!locked);
        this.locked.SetActive(locked);

        if (locked)
        {
            SetAlpha(txtLevel, 0.4f);
            SetAlpha(txtSolved, 0.4f);
            SetAlpha(cupCake, 0.4f);
            SetAlpha(specialLevel, 0.4f);
            for (int i = 0; i < m_letterImages.Count; ++i)
            {
                SetAlpha(m_letterImages[i], 0.4f);
            }
            // Disabling the Button component stops it from answering clicks; the dimming alone
            // would only change how it looks.
            GetComponent<Button>().enabled = false;
        }
    }

    void SetAlpha(Text _text, float _alpha)
    {
        Color color = _text.color;
        color.a = _alpha;
        _text.color = color;
    }

    void SetAlpha(Image _image, float _alpha)
    {
        Color color = _image.color;
        color.a = _alpha;
        _image.color = color;
    }

    void CreateWord(string _word, Sprite[] _letters)
    {
        m_letterImages = new List<Image>();

        RectTransform cakeRectTransform = cupCake.GetComponent<RectTransform>();
        // Letters sit on a circle of radius minus 30 around the cupcake's centre. For a cupcake
        // 200 wide, the radius is 100, the tiles are 40 square and their centres are 70 units out.
        float radius = cakeRectTransform.rect.width * 0.5f;

        float tileSize = cakeRectTransform.rect.width * 0.2f;
        float tileCenterOffset = 30.0f;

        float currentAngle = 0.0f;
        // Letters are spread evenly around the full circle. Five letters sit 72 degrees apart, and
        // the first sits at 0 degrees, straight up along the offset.
        float letterAngle = 360.0f / _word.Length;
        for (int i = 0; i < _word.Length; ++i)
        {
            // Create position offset for the letter
            Vector3 offset = new Vector3(0.0f, radius - tileCenterOffset, 0.0f);

            GameObject letter = new GameObject();

            letter.transform.SetParent(cupCake.transform);
            // Rotating the upward offset about z puts the letter on the circle. Parenting to the
            // cupcake first makes this position relative to the cake.
            letter.transform.localPosition = Quaternion.Euler(0.0f, 0.0f, currentAngle) * offset;

            // Each tile gets a random tilt between -10 and 10 degrees, so every rebuild looks
            // slightly different.
            letter.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-10.0f, 10.0f));
            currentAngle += letterAngle;

            // Add letter image
            Image letterImage = letter.AddComponent<Image>();
            letterImage.sprite = _letters[GameUtils.GetLetterSpriteIndex(_word[i])];

            RectTransform letterTransform = letter.GetComponent<RectTransform>();
            letterTransform.sizeDelta = new Vector2(tileSize, tileSize);

            m_letterImages.Add(letterImage);
        }
    }

    public void OnButtonPressed()
    {
        GameUtils.Log("OnButtonPressed");

        // With no callback supplied, pressing the entry only logs.
        if (m_callback != null)
        {
            m_callback(m_levelIdentifier);
        }
    }
}
