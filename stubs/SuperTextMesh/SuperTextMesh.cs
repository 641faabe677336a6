// Stand-in for the Super Text Mesh asset's text component: a typewriter that reveals its text over game time.
using System;
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
    public enum DrawOrder { LeftToRight, OneWordAtATime }

    public delegate void OnCompleteAction();
    public delegate void OnPrintAction();

    // Raised when a read has revealed everything (also by SpeedRead/ShowAllText during a read).
    public event OnCompleteAction OnCompleteEvent;
    // Raised for each character (or word, with OneWordAtATime) a read reveals.
    public event OnPrintAction OnPrintEvent;

    [SerializeField] private string _text = "";
    public float readDelay = 0.05f;
    public DrawOrder drawOrder = DrawOrder.LeftToRight;
    [SerializeField] private bool _autoRead;
    public Color color = Color.white;
    public Vector3 bottomRightBounds;

    private int shown;
    private float timer;
    private bool paused;

    // A read stops at this tag until Continue(); the tag itself is not shown.
    private const string PauseTag = "<pause>";

    // For the host: the part of the text revealed so far, whether a read is still going on, and whether it waits for Continue().
    public string visibleText => _text.Substring(0, Math.Min(shown, _text.Length)).Replace(PauseTag, "");
    public bool reading { get; private set; }
    public bool waiting => reading && paused;

    // Assigning the text rebuilds it: read from the start when autoRead is on, otherwise shown whole.
    public string text
    {
        get => _text;
        set { _text = value ?? ""; Rebuild(autoRead); }
    }

    public string Text
    {
        get => text;
        set => text = value;
    }

    // Turning autoRead off during a read pauses it until Continue().
    public bool autoRead
    {
        get => _autoRead;
        set { _autoRead = value; if (!value && reading) paused = true; }
    }

    public void Rebuild() => Rebuild(autoRead);

    public void Rebuild(bool readAutomatically)
    {
        if (readAutomatically)
            Read();
        else
        {
            shown = _text.Length;
            reading = paused = false;
        }
    }

    public void Read()
    {
        shown = 0;
        Resume();
    }

    public void Continue()
    {
        paused = false;
    }

    // Adds text; during a read (or with autoRead) the new part is typed out after what is shown.
    public void Append(string s)
    {
        _text += s;
        if (!reading && autoRead)
            Resume();
        else if (!reading)
            shown = _text.Length;
    }

    public void SpeedRead() => ShowAllText();

    public void ShowAllText()
    {
        shown = _text.Length;
        if (reading)
            Finish();
    }

    private void Resume()
    {
        timer = 0f;
        reading = true;
        paused = false;
    }

    private void Finish()
    {
        shown = _text.Length;
        reading = paused = false;
        OnCompleteEvent?.Invoke();
    }

    private void Update()
    {
        if (!reading || paused)
            return;
        timer += Time.deltaTime;
        while (reading && !paused && timer >= 0f)
        {
            if (shown >= _text.Length)
            {
                Finish();
                return;
            }
            if (string.CompareOrdinal(_text, shown, PauseTag, 0, PauseTag.Length) == 0)
            {
                shown += PauseTag.Length;
                paused = true;
                return;
            }
            shown = NextStop();
            timer -= readDelay;
            OnPrintEvent?.Invoke();
        }
    }

    private int NextStop()
    {
        if (drawOrder != DrawOrder.OneWordAtATime)
            return shown + 1;
        int i = shown;
        while (i < _text.Length && char.IsWhiteSpace(_text[i])) i++;
        while (i < _text.Length && !char.IsWhiteSpace(_text[i])) i++;
        return i;
    }
}
