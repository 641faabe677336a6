/*
 * Draws a string as a row of glyphs. In 3D mode it swaps meshes on a fixed set of MeshFilters; in
 * 2D mode it swaps sprites on a fixed set of Images. Each character maps through symbolDict to an
 * index into mfSymbols or into the sprites loaded from CustomFonts/<sheet name> in Resources.
 * Awake builds the dictionary, loads the sheet in 2D mode and applies startColor; setting text
 * re-renders through Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq.Expressions;


public class CustomText : MonoBehaviour
{
    [SerializeField]
    bool is3D;
    [SerializeField]
    Color startColor = Color.white;
    [SerializeField]
    Texture2D sheet;
    [SerializeField]
    string content;

    [SerializeField]
    Mesh[] mfSymbols;
    Sprite[] sSymbols;

    [SerializeField]
    bool leftJustify;
    Dictionary<string, int> symbolDict;
    public MeshFilter[] mSymbols;
    public Image[] iSymbols;
    Color currColor;
    int oscOffs;
    public bool osc;
    public int oscFreq;


    int frames;
    /// <summary>
    /// Setting text re-renders at once, so symbolDict must already exist; it is built in Awake.
    /// </summary>
    public string text
    {
        get { return content; }
        set
        {
            content = value;
            Refresh();
        }
    }

    /// <summary>
    /// Colour tints only the 2D Images; 3D meshes keep their look.
    /// </summary>
    public Color color
    {
        get { return currColor; }
        set
        {
            currColor = value;
            if (iSymbols != null && iSymbols.Length > 0)
            {
                foreach (Image c in iSymbols)
                {
                    if (c)
                    {
                        c.color = value;
                    }
                }
            }
        }
    }

    public void Refresh()
    {
        if (is3D)
        {
            for (int i = 0; i < mSymbols.Length; i++)
            {
                // In 3D mode, characters beyond the slot count are dropped, and slots past the end
                // of the text keep their previous mesh.
                if (i >= content.Length)
                {
                    break;
                }
                // Lookup is by exact one-character string, so content may hold only digits,
                // lowercase letters, space and the listed punctuation; any other key throws
                // KeyNotFoundException.
                mSymbols[i].mesh = mfSymbols[symbolDict[content[i].ToString()]];
            }
        }
        else
        {
            for (int i = 0; i < iSymbols.Length; i++)
            {
                if (i >= content.Length)
                {
                    // 2D mode blanks unused slots with index 63, the index space maps to. For
                    // example, "ab" on four Images gives sprites 10, 11, 63, 63.
                    iSymbols[i].sprite = sSymbols[63];
                }
                else
                {
                    iSymbols[i].sprite = sSymbols[symbolDict[content[i].ToString()]];
                }
            }
        }
    }

    public void SetSheet(Texture2D s)
    {
        sheet = s;

        if (sheet)
        {
            // Glyphs are fetched by index into this array, so the sheet's sprite order must match
            // symbolDict.
            sSymbols = Resources.LoadAll<Sprite>("CustomFonts/" + sheet.name);
        }

        Refresh();
    }

    void initDict()
    {
        symbolDict = new Dictionary<string, int>();

        // Digits map to their own value and letters to 10 through 35; indices 36 to 41 and 49 to
        // 62 are left unmapped.
        for (int i = 0; i < 10; i++)
        {
            symbolDict.Add(i.ToString(), i);
        }

        symbolDict.Add("a", 10);
        symbolDict.Add("b", 11);
        symbolDict.Add("c", 12);
        symbolDict.Add("d", 13);
        symbolDict.Add("e", 14);
        symbolDict.Add("f", 15);
        symbolDict.Add("g", 16);
        symbolDict.Add("h", 17);
        symbolDict.Add("i", 18);
        symbolDict.Add("j", 19);
        symbolDict.Add("k", 20);
        symbolDict.Add("l", 21);
        symbolDict.Add("m", 22);
        symbolDict.Add("n", 23);
        symbolDict.Add("o", 24);
        symbolDict.Add("p", 25);
        symbolDict.Add("q", 26);
        symbolDict.Add("r", 27);
        symbolDict.Add("s", 28);
        symbolDict.Add("t", 29);
        symbolDict.Add("u", 30);
        symbolDict.Add("v", 31);
        symbolDict.Add("w", 32);
        symbolDict.Add("x", 33);
        symbolDict.Add("y", 34);
        symbolDict.Add("z", 35);

        symbolDict.Add(":", 42);
        symbolDict.Add("/", 43);
        symbolDict.Add("-", 44);
        symbolDict.Add("%", 45);
        symbolDict.Add(".", 46);
        symbolDict.Add(",", 47);
        symbolDict.Add("!", 48);

        symbolDict.Add(" ", 63);
    }

    void init()
    {
        initDict();

        if (!is3D)
        {
            SetSheet(sheet);
        }

        color = startColor;
    }

    void Awake()
    {
        init();
    }
}
