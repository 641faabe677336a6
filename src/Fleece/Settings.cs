using UnityEngine;
using UnityEngine.Serialization;

namespace Fleece
{
    /// <summary>
    /// Story.settings loads this asset by name from Resources when none is assigned.
    /// </summary>
    [CreateAssetMenu(fileName = "Fleece Settings", menuName = "Fleece/Settings", order = 1)]
    public class Settings : ScriptableObject
    {
        [Header("Main")]

        [HideInInspector] public Story _activeStory;  // A story asset that gets loaded into the editor.

        /// <summary>
        /// Private and unserialized, so it is empty again after a reload. activeFolder then falls
        /// back to the root folder.
        /// </summary>
        private Folder _activeFolder;
        
        public Parser parser;  // The variable that does all the substitutions.

        public VisitedArray visited;  // Changed when a passage has been visited. Uses an arary of Passage ids. Can be used with the Parser.

        public bool showLineBreaksInRawText;  // Used in Passage.editorRawText. Shows line breaks in the inspector.

        public Font editingTextFont; // The font seen in the passage inspector. 
        
        
        [Header("Node View")]

        public bool useAltToPan;  // If true, pan by holding Alt instead of clicking and dragging. Useful if you have the Move tool "Q" selected.

        public bool panToOriginWhenEnteringFolders; // Whenever you enter a folder, focus on the top left corner.

        public Texture2D selectionBoxTexture;  // In the node view, single click to select a passage/folder. The selection box that appears is drawn with this texture.

        public Texture2D bannerTexture;  // Banners are for passages that have overrides (they were imported, and then changed) or Notes


        public enum ArrowBehaviour { Direct, Bezier };
        public ArrowBehaviour arrowBehaviour;


        [Header("Passage/Folder Appearance")]

        public Texture2D passageTexture;  // The texture for a passage.

        public Texture2D passageTextureSelected;  // The texture for a selected passage.

        public Texture2D folderTexture;  // The texture for a Folder.

        public Texture2D folderTextureSelected;  // The texture for a selected Folder.

        public Font passageFont;  // Sets the font in any editor texts.


        [Header("Background")]

        public bool radialGrid;  // If true, draw concentric circles in node view.

        public Color backgroundColor;

        public Color lineColor;  // Color of a faint line.

        public Color bigLineColor;  // Color of a strong line.


        #region CSV Settings
        [Header("External Text Editor (Experimental)")]

        public bool showExternalTextEditorButtons;



        [Tooltip("Changing this variable on a spreadsheet will not effect folder names upon re-import, it exists to increase readibility.")]
        public bool csvFolderName;
        public bool csvColorIndex;
        public bool csvTitle;
        public bool csvLinkIds;
        [Tooltip("Changing this variable on a spreadsheet will not effect re-import, this variable exists to increase readability in what passages link to what!")]
        public bool csvLinkTitles;

        [Tooltip("Changing this variable on a spreadsheet will not effect titles upon re-import, it exists to increase readibility.")]
        public bool csvOriginalTitle;
        [Tooltip("Changing this variable on a spreadsheet will not effect re-import, it exists only to increase CSV readibility.")]
        public bool csvOriginalLinkIds;
        [Tooltip("Changing this variable on a spreadsheet will not effect re-import, this variable exists to increase readability in what passages link to what!")]
        public bool csvOriginalLinkTitles;

        [Header("CSV Export")]
        public bool csvNotes = true;

        [Header("CSV Import")]
        [Tooltip("If an imported passage/link has this string as its text field, it will be deleted upon import.")]
        public string csvDeleteString = "<<DELETE>>";
        [Tooltip("If an imported passage/link has this string as its text field, it will be replaces with an empty string upon import. Used for creating new passages/links in the CSV file.")]
        public string csvEmptyString = "<<EMPTY>>";
        [Tooltip("New passages will be placed in a new folder at this offset from eachother when being imported from CSV.")]
        public Vector2 csvNewPassageOffset = new Vector2(50, 50);

        #endregion

        #region External


        [Header("Temporary Fixes")]

        [Tooltip("Increase this value to adjust the scroll bar's size in the passage inspector.")]
        public float hiResMonitorFix;

        #endregion

        #region Left Panel Settings

        [Header("Passage Inspector")]

        public bool useLeftPanel = true;

        public bool useWordWrap = true;

        public bool showLineBreaksInParsedText = true;

        public bool showParsedText = true; // When true, show both the raw text and the parsed text

        public bool showParsedLinkText = true; // When true, link text will appear parsed ( a while ) and the editable text will appear raw ( <<myString>> )

        /// <summary>
        /// Private, so the width goes back to 250 on reload. sidepanelWidth reads 0 while the left
        /// panel is off, but the setter still stores the value.
        /// </summary>
        float _sidepanelWidth = 250;
        public float sidepanelWidth
        {
            get { return (useLeftPanel == true) ? _sidepanelWidth : 0; }
            set { _sidepanelWidth = value; }
        }

        /// <summary>
        /// Passage.color indexes this array modulo its length. An empty array makes that a division
        /// by zero.
        /// </summary>
        public Color[] passageColors = {
        new Color32( 229, 229, 229, 255 ),
        new Color32( 255, 126, 126, 255 ), // Pastel Colors go brrr
        new Color32( 255, 192, 129, 255 ),
        new Color32( 255, 248, 163, 255 ),
        new Color32( 101, 208, 119, 255 ),
        new Color32( 125, 246, 246, 255 ),
        new Color32( 141, 165, 255, 255 ),
        new Color32( 236, 177, 236, 255 )
    };

        public int editingTextSize = 11;

        public bool showLabels = true;

        public bool mainFoldout = true;
        
        public bool showNotes = true;

        [Tooltip("Sets typing focus to the raw text field when clicking on a new passage, but selects all text in the passage initially.")]
        public bool focusTextOnOpen = true;

        [Tooltip("If true, new links will have empty names by default. Otherwise, they will be named 'New Link X'.")]
        public bool newLinksHaveEmptyNames = true;

        #endregion

        [Header("Regex (Only change if you know what you're doing!)")]
        public string ifRegex = @"<<\s*if\s*((?:\$|#)(?:!|-)?\w*)\s*(?:(.*?)\s*(\$?(?:!|-)?\w*))\s*>>";
        public string elseifRegex = @"<<\s*(else\s*)if\s*((?:\$|#)(?:!|-)?\w*)\s*(?:(.+?)\s*(\$?(?:!|-)?\w*))?\s*>>";
        public string elseRegex = @"<<\s*else\s*>>";
        public string endifRegex = @"<<\s*endif\s*>>";
        public string insertRegex = @"<<\s*(\$(?:!|-)?\w*)\s*(?:(.*?)\s*(\$?(?:!|-)?\w*))\s*>>";
        public string setRegex = @"<<\s*set\s*(\$(?:!|-)?\w*)\s*(\S*?)\s*(\$?(?:!|-)?\w*)\s*>>";
        public string commandRegex = @"<<\s*(\S*)\(\s*((?:\S|\s)*?)\s*\)\s*>>";
        /// <summary>
        /// Matches runs of characters other than commas, spaces and newlines. "a, b\tc" yields "a"
        /// and "b\tc", because tabs are not separators.
        /// </summary>
        public string commandArgRegex = @"(?:[^,\n ])+";
        /// <summary>
        /// Text like "&lt;&lt; #12 &gt;&gt;" matches both this pattern and passageNameRegex.
        /// </summary>
        public string passageIdRegex = @"<<\s*#\s*(\d*)\s*>>";
        public string passageNameRegex = @"<<\s*#\s*(.*?)\s*>>";

        public string externalTextEditorName = "notepad.exe";

        public int idMax = 99999;

        // Nodes
        public bool zoomOnCursorPosition = true;
        public bool showParentFolderAtOrigin = true;
        public float minZoom = 0.1f;
        public float maxZoom = 1f;
        public float zoomSpeed = -0.025f;

        /// <summary>
        /// Alpha multiplier for imported passages with no overrides. 1 leaves them unchanged; 0
        /// hides them.
        /// </summary>
        public float importedPassageOpacityMulti = 0.5f;

        public Vector2 bannerSize = new Vector2(32, 32);
        /// <summary>
        /// Keeps values saved under the old field name bannerColor.
        /// </summary>
        [FormerlySerializedAs("bannerColor")]
        public Color overridesBannerColor = Color.red;
        
        public Color notesBannerColor = Color.blue;

        public float arrowAngle = 70;
        public float arrowSize = 16;
        public float arrowLineWidth = 4;

        [Range(0, 1)] public float linkColorInheritance = 0.8f;
        [Range(0, 1)] public float arrowColorInheritance = 0.2f;

        public bool showControls = true;

        public ArrowDirection bezierArrowExitSide = ArrowDirection.Bottom;
        public ArrowDirection bezierArrowEnterSide = ArrowDirection.Left;
        public float bezierCurveExitStrength = 50f;
        public float bezierCurveEnterStrength = 50f;

        public enum ArrowDirection { Top, Bottom, Left, Right };
        /// <summary>
        /// With strength 50: Top gives (0,-50), Bottom (0,50), Left (-50,0) and Right (50,0). Only
        /// the vertical sides are sign-flipped.
        /// </summary>
        internal Vector2 BezierArrowExitDirection
        {
            get
            {
                switch (bezierArrowExitSide)
                {
                    case ArrowDirection.Top: return Vector2.up * -bezierCurveExitStrength;
                    case ArrowDirection.Bottom: return Vector2.down * -bezierCurveExitStrength;
                    case ArrowDirection.Left: return Vector2.left * bezierCurveExitStrength;
                    default: return Vector2.right * bezierCurveExitStrength;
                }
            }
        }

        internal Vector2 BezierArrowEnterDirection
        {
            get
            {
                switch (bezierArrowEnterSide)
                {
                    case ArrowDirection.Top: return Vector2.up * -bezierCurveEnterStrength;
                    case ArrowDirection.Bottom: return Vector2.down * -bezierCurveEnterStrength;
                    case ArrowDirection.Left: return Vector2.left * bezierCurveEnterStrength;
                    default: return Vector2.right * bezierCurveEnterStrength;
                }
            }
        }

        public Color passageTextColor = Color.black;

        public int passageFontSize = 11;
        public int passageHeaderFontSize = 12;

        public Vector2 passageSize = new Vector2(150, 120);
        public Vector2 passagePadding = new Vector2(6, 0);
        public Vector2 passageOverflow = new Vector2(4, 4);

        // Link stuff
        public Vector2 linkSize = new Vector2(0, 14);

        // Drawn when dragging a passage onto another one.
        public Color linkIndicatorColor = new Color(1, 0, 0, 0.5f);
        public float linkIndicatorRadius = 24;
        public float linkIndicatorWidth = 6;
        public int linkIndicatorTextSize = 32;

        public Vector2 folderSize = new Vector2(120, 94);
        public Vector2 folderPadding = new Vector2(6, 6);
        public Vector2 folderOverflow = new Vector2(4, 2);

        public float lineSpacing = 20, bigLineSpacing = 100;
        public float radialGridSize = 10000;

        /// <summary>
        /// The getter needs activeStory to be set and to have at least one folder; it defaults to
        /// folders[0]. The setter calls Rebuild on the new value, so it must not be null.
        /// </summary>
        public Folder activeFolder
        {
            get
            {
                if (_activeFolder == null)
                    _activeFolder = activeStory.folders[0];
                return _activeFolder;
            }
            set
            {
                _activeFolder = value;
                _activeFolder.Rebuild(activeStory);
            }
        }

        public Story activeStory
        {
            get { return _activeStory; }
            // Changing the story does not clear _activeFolder, which may still point into the
            // previous story.
            set
            {
                _activeStory = value;

                // Runs after the field is assigned, so Jumper.UpdateAll sees the new story.
                Jumper.UpdateAll();
            }
        }
    }
}
