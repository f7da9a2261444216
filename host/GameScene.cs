// The scene's part, played in code: builds what the game's Unity scene held (the assets, the
// objects with their fields, and the game's own listeners wiring them), applies the player's typed
// commands as the scene's keys, buttons, field and dropdowns, and draws the visible texts as a
// character picture. Program runs its frames; the tests build this same scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MathMVP.Auxiliary;
using MathMVP.Data;
using MathMVP.GameModes;
using MathMVP.Managers;
using MathMVP.UI;
using SFB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Elements = DoozyUI.UIManager;
using UIElement = DoozyUI.UIElement;

namespace MathMVP.Host
{
    /// <summary>
    /// Building one scene adds its objects to the engine's single shared object list, and Picture
    /// draws every active object in that list, so two scenes built without EngineLoop.Reset between
    /// them would be drawn over each other.
    /// </summary>
    public class GameScene
    {
        public const string Category = "MathMVP";
        /// <summary>
        /// The picture's inner size in characters; Picture maps the anchor fractions 0 to 1 onto
        /// columns 0 to 59 and rows 0 to 19.
        /// </summary>
        public const int Width = 60;
        public const int Height = 20;

        /// <summary>
        /// Field initialisers run before the constructor body, so these assets already exist, and
        /// have been sent OnEnable, when the constructor hands the database and the score their
        /// events.
        /// </summary>
        public readonly AppSettings Settings = ScriptableObject.CreateInstance<AppSettings>();
        public readonly QuestionDatabase Questions = ScriptableObject.CreateInstance<QuestionDatabase>();
        public readonly HighScore Score = ScriptableObject.CreateInstance<HighScore>();
        /// <summary>
        /// Each event is one shared instance: the same object goes to whatever raises it and to the
        /// listeners built for it, which is how the managers, modes and UIs reach each other.
        /// </summary>
        public readonly GameEvent OnUpSelected = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnDownSelected = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnLeftSelected = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnRightSelected = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnStart = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnTimesUp = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnCurrentQuestionUpdated = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnRunOutOfQuestions = ScriptableObject.CreateInstance<GameEvent>();
        public readonly GameEvent OnScoreChanged = ScriptableObject.CreateInstance<GameEvent>();
        /// <summary>
        /// Raised by the modes; nothing in the scene listens to it.
        /// </summary>
        public readonly AnswerGameEvent OnAnswer = ScriptableObject.CreateInstance<AnswerGameEvent>();

        /// <summary>
        /// Assigned only in the constructor: the four managers share one object, while each mode
        /// and its UI sit on their own game screen.
        /// </summary>
        public readonly Controller Controller;
        public readonly TimeManager TimeManager;
        public readonly SoundManager SoundManager;
        public readonly Managers.UIManager Menu;
        public readonly OriginalGame Original;
        public readonly UIOriginal OriginalUI;
        public readonly ThreeUp ThreeUp;
        public readonly UI3up ThreeUpUI;
        public readonly FourUp FourUp;
        public readonly UI4up FourUpUI;

        /// <summary>
        /// The command words that press keys, all lower case; this dictionary compares
        /// case-sensitively, so Apply lowercases the typed word before looking here.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
        {
            ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
            ["w"] = KeyCode.W, ["a"] = KeyCode.A, ["s"] = KeyCode.S, ["d"] = KeyCode.D
        };
        /// <summary>
        /// Case-insensitive, so "3UP" and "3up" name the same button; each action gets the rest of
        /// the typed line as its argument.
        /// </summary>
        private readonly Dictionary<string, Action<string>> commands;
        /// <summary>
        /// Apply checks its activeSelf to refuse menu commands while another panel is up.
        /// </summary>
        private readonly GameObject mainMenu;

        public GameScene()
        {
            // Done first so the database and score raise through the very GameEvent instances that
            // the listeners below are given.
            Questions.OnCurrentQuestionUpdated = OnCurrentQuestionUpdated;
            Questions.OnRunOutOfQuestions = OnRunOutOfQuestions;
            Score.OnScoreChanged = OnScoreChanged;

            // Everything is built inside an inactive root and woken at once, as a scene loads.
            var root = Make("Scene", null, 0, 0, 1, 1);
            // AddComponent wakes a component only on an object active in the hierarchy, so under
            // this inactive root no Awake or OnEnable runs until every field below is set.
            root.SetActive(false);

            // A new object starts active and unparented, so its parent is set before any component
            // is added; in the other order the managers would wake at once with empty fields.
            var managers = new GameObject("Managers");
            managers.transform.parent = root.transform;
            Controller = managers.AddComponent<Controller>();
            Controller.OnUpSelected = OnUpSelected;
            Controller.OnDownSelected = OnDownSelected;
            Controller.OnLeftSelected = OnLeftSelected;
            Controller.OnRightSelected = OnRightSelected;
            TimeManager = managers.AddComponent<TimeManager>();
            TimeManager.Settings = Settings;
            TimeManager.OnTimesUp = OnTimesUp;
            SoundManager = managers.AddComponent<SoundManager>();
            SoundManager.PositiveSound = new AudioClip { name = "positive" };
            SoundManager.PositiveSuperFastSound = new AudioClip { name = "positive-fast" };
            SoundManager.NegativeSound = new AudioClip { name = "negative" };
            SoundManager.Player = managers.AddComponent<AudioSource>();
            Menu = managers.AddComponent<Managers.UIManager>();
            Menu.Settings = Settings;
            Menu.Score = Score;
            Menu.QuestionDatabase = Questions;
            // This listener sits on the managers' object, so it wakes with the scene rather than
            // with a game screen.
            Listen(managers, OnScoreChanged, Menu.OnScoreChanged);

            // The main menu is the one panel left active, so it is the only one shown when the
            // root wakes.
            var menu = mainMenu = Make("MainMenu-Panel", root, 0, 0, 1, 1);
            Element(menu, true);
            Label(menu, .3f, .85f, "Best player");
            // Caption and value pairs: captions at x .3, the values the menu fills at x .6 on the
            // same row.
            Menu.HighScorePlayer = Label(menu, .6f, .85f, "");
            Label(menu, .3f, .75f, "Best score");
            Menu.HighScore = Label(menu, .6f, .75f, "");
            Label(menu, .3f, .6f, "Name");
            Menu.PlayerInputField = Spot("Name", menu, .6f, .6f).AddComponent<InputField>();
            Label(menu, .3f, .5f, "Length");
            // Option indices start at 0, so "length 2" selects "3 min" and "ost 0" selects "1.75
            // s".
            Menu.LenghtDropdown = Options(menu, .6f, .5f, "1 min", "2 min", "3 min", "4 min");
            Label(menu, .3f, .4f, "Solve time");
            Menu.OstDropdown = Options(menu, .6f, .4f, "1.75 s", "2 s", "2.25 s", "2.5 s");
            // Only a caption; the mode buttons themselves are the commands original, 3up and 4up.
            Label(menu, .5f, .2f, "original    3up    4up");

            // Results and OutOfQuestions start hidden; Play hides them again each time a game
            // starts.
            var results = Make("Results", root, 0, 0, 1, 1);
            Element(results, false);
            Label(results, .4f, .97f, "Score");
            // The one score text that all three modes are given, shown on the Results panel.
            var resultsText = Label(results, .6f, .97f, "");
            var outOfQuestions = Make("OutOfQuestions", root, 0, 0, 1, 1);
            Element(outOfQuestions, false);
            Label(outOfQuestions, .5f, .05f, "Out of questions");

            // The three screens are built alike: a hidden element holding the mode, then its UI,
            // texts, slots and listeners.
            var screen = GameScreen("GameScreen", root, resultsText, out Original);
            Original.OnAnswer = OnAnswer;
            OriginalUI = screen.AddComponent<UIOriginal>();
            OriginalUI.SoundManager = SoundManager;
            OriginalUI.Settings = Settings;
            OriginalUI.QuestionDatabase = Questions;
            OriginalUI.QuestionText = Label(screen, .5f, .5f, "");
            // The correct answer always goes in slot 1; the Original UI takes no backgrounds, so
            // the images Slot makes are discarded here.
            OriginalUI.AnswerCorrect = Slot(screen, "Original-Opt1", out _);
            OriginalUI.AnswerWrong1 = Slot(screen, "Original-Opt2", out _);
            OriginalUI.AnswerWrong2 = Slot(screen, "Original-Opt3", out _);
            OriginalUI.AnswerWrong3 = Slot(screen, "Original-Opt4", out _);
            // Listeners are added in this order, so for each direction the mode's handler comes
            // before its UI's animation.
            Listen(screen, OnUpSelected, Original.UpSelected, OriginalUI.AnimateAnswerUp);
            Listen(screen, OnDownSelected, Original.DownSelected, OriginalUI.AnimateAnswerDown);
            Listen(screen, OnLeftSelected, Original.LeftSelected, OriginalUI.AnimateAnswerLeft);
            Listen(screen, OnRightSelected, Original.RightSelected, OriginalUI.AnimateAnswerRight);
            ListenForGame(screen, OriginalUI.SetUIForCurrentQuestion, Original.GameEnd, OriginalUI.OnGameEnd);
            // The screen's element finishing its show tells the mode the question display
            // animation is over.
            screen.GetComponent<UIElement>().ShowFinished.AddListener(Original.UIQuestionDisplayAnimationFinished);
            // Only the first slot's element gets a HideFinished listener, and that is the mode's
            // signal that the answer animation finished.
            OriginalUI.AnswerCorrect.transform.parent.GetComponent<UIElement>().HideFinished.AddListener(Original.UIAnswerAnimationFinished);

            screen = GameScreen("3Up-GameScreen", root, resultsText, out ThreeUp);
            ThreeUp.OnAnswer = OnAnswer;
            ThreeUpUI = screen.AddComponent<UI3up>();
            ThreeUpUI.SoundManager = SoundManager;
            ThreeUpUI.Settings = Settings;
            ThreeUpUI.QuestionDatabase = Questions;
            ThreeUpUI.QuestionText = Label(screen, .4958333f, .4004691f, "");
            // An out argument may be a field, so Slot fills the UI's background fields directly
            // with each slot's Image.
            ThreeUpUI.AnswerCorrect = Slot(screen, "3Up-Opt1", out ThreeUpUI.AnswerBackground1);
            ThreeUpUI.AnswerWrong1 = Slot(screen, "3Up-Opt2", out ThreeUpUI.AnswerBackground2);
            ThreeUpUI.AnswerWrong2 = Slot(screen, "3Up-Opt3", out ThreeUpUI.AnswerBackground3);
            ThreeUpUI.Bang = Popup(screen, "Bang", .75f, "");
            // Popup returns the label, whose parent holds the UIElement, so the check's element is
            // reached through the parent.
            ThreeUpUI.PositiveCheck = Popup(screen, "PositiveCheck", .63f, "✓").transform.parent.GetComponent<UIElement>();
            // With three slots this screen gets up, left and right listeners but no down listener.
            Listen(screen, OnUpSelected, ThreeUp.UpSelected, ThreeUpUI.AnimateAnswerUp);
            Listen(screen, OnLeftSelected, ThreeUp.LeftSelected, ThreeUpUI.AnimateAnswerLeft);
            Listen(screen, OnRightSelected, ThreeUp.RightSelected, ThreeUpUI.AnimateAnswerRight);
            ListenForGame(screen, ThreeUpUI.SetUIForCurrentQuestion, ThreeUp.GameEnd, ThreeUpUI.OnGameEnd);
            screen.GetComponent<UIElement>().ShowFinished.AddListener(ThreeUp.UIQuestionDisplayAnimationFinished);
            // The check's show starting goes to the mode; its finish goes first to the UI, then to
            // the mode.
            ThreeUpUI.PositiveCheck.ShowStarted.AddListener(ThreeUp.OnOkAnimationStarted);
            ThreeUpUI.PositiveCheck.ShowFinished.AddListener(ThreeUpUI.OnOkAnimationFinished);
            ThreeUpUI.PositiveCheck.ShowFinished.AddListener(ThreeUp.UIAnswerAnimationFinished);
            ThreeUpUI.Bang.transform.parent.GetComponent<UIElement>().ShowFinished.AddListener(ThreeUpUI.OnBangAnimationFinished);

            // Built as the three-slot screen, with a fourth slot and a down listener.
            screen = GameScreen("4Up-GameScreen", root, resultsText, out FourUp);
            FourUp.OnAnswer = OnAnswer;
            FourUpUI = screen.AddComponent<UI4up>();
            FourUpUI.SoundManager = SoundManager;
            FourUpUI.Settings = Settings;
            FourUpUI.QuestionDatabase = Questions;
            FourUpUI.QuestionText = Label(screen, .4958333f, .4004691f, "");
            FourUpUI.AnswerCorrect = Slot(screen, "4Up-Opt1", out FourUpUI.AnswerBackground1);
            FourUpUI.AnswerWrong1 = Slot(screen, "4Up-Opt2", out FourUpUI.AnswerBackground2);
            FourUpUI.AnswerWrong2 = Slot(screen, "4Up-Opt3", out FourUpUI.AnswerBackground3);
            FourUpUI.AnswerWrong3 = Slot(screen, "4Up-Opt4", out FourUpUI.AnswerBackground4);
            FourUpUI.Bang = Popup(screen, "Bang", .75f, "");
            FourUpUI.PositiveCheck = Popup(screen, "PositiveCheck", .63f, "✓").transform.parent.GetComponent<UIElement>();
            Listen(screen, OnUpSelected, FourUp.UpSelected, FourUpUI.AnimateAnswerUp);
            Listen(screen, OnDownSelected, FourUp.DownSelected, FourUpUI.AnimateAnswerDown);
            Listen(screen, OnLeftSelected, FourUp.LeftSelected, FourUpUI.AnimateAnswerLeft);
            Listen(screen, OnRightSelected, FourUp.RightSelected, FourUpUI.AnimateAnswerRight);
            ListenForGame(screen, FourUpUI.SetUIForCurrentQuestion, FourUp.GameEnd, FourUpUI.OnGameEnd);
            screen.GetComponent<UIElement>().ShowFinished.AddListener(FourUp.UIQuestionDisplayAnimationFinished);
            FourUpUI.PositiveCheck.ShowStarted.AddListener(FourUp.OnOkAnimationStarted);
            FourUpUI.PositiveCheck.ShowFinished.AddListener(FourUpUI.OnOkAnimationFinished);
            FourUpUI.PositiveCheck.ShowFinished.AddListener(FourUp.UIAnswerAnimationFinished);
            FourUpUI.Bang.transform.parent.GetComponent<UIElement>().ShowFinished.AddListener(FourUpUI.OnBangAnimationFinished);

            // The menu's buttons, field and dropdowns; Apply refuses every action but the keys'
            // unless the main menu panel is active.
            commands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase)
            {
                ["original"] = _ => Play("GameScreen", "Original-Opt", 4, OriginalUI.NotifyUIGameStarted, Original.StartGame),
                ["3up"] = _ => Play("3Up-GameScreen", "3Up-Opt", 3, ThreeUpUI.NotifyUIGameStarted, ThreeUp.StartGame),
                ["4up"] = _ => Play("4Up-GameScreen", "4Up-Opt", 4, FourUpUI.NotifyUIGameStarted, FourUp.StartGame),
                ["name"] = text => Menu.PlayerInputField.text = text,
                ["length"] = option => Choose(Menu.LenghtDropdown, option, "GameLenght"),
                ["ost"] = option => Choose(Menu.OstDropdown, option, "OST"),
                ["back"] = _ => Menu.OnClickSettingsBack(),
                ["import-questions"] = path => Dialog(path, Menu.OnClickUploadData),
                ["import-settings"] = path => Dialog(path, Menu.OnClickUploadSettings),
                ["export-questions"] = path => Dialog(path, Menu.OnClickDownloadData),
                ["export-scores"] = path => Dialog(path, Menu.OnClickDownloadScores),
                ["close"] = _ => Menu.OnClickClose()
            };
            // Each iteration captures its own pair, so every word releases its own key; Input
            // drops the release when that frame ends.
            foreach (var key in keys)
            {
                commands[key.Key] = _ => Input.ReleaseKey(key.Value);
            }

            // Waking the root enables its components and then each active child in the order
            // added, the managers before the main menu, while hidden panels and screens stay
            // unwoken.
            root.SetActive(true);
        }

        /// <summary>
        /// One typed command: a key is released in the next frame; the others, the main menu's, act
        /// at once while the menu is shown. An exception from the game is logged, as the engine does.
        /// </summary>
        public void Apply(string command)
        {
            // Splits at the first space only, so "import-questions my data.json" gives the word
            // and "my data.json"; an empty line gives one empty word, which matches no command.
            var words = command.Trim().Split(' ', 2);
            if (!commands.TryGetValue(words[0], out var action))
            {
                Debug.LogError("Unknown command: " + command);
                return;
            }
            // The panel's own activeSelf tells whether it is shown, since the root above it is
            // active once the constructor ends.
            if (!keys.ContainsKey(words[0].ToLowerInvariant()) && !mainMenu.activeSelf)
            {
                Debug.LogError("The main menu is not shown: " + command);
                return;
            }
            try
            {
                // A missing argument becomes the empty string, which Choose rejects and Dialog
                // passes on as the typed path.
                action(words.Length > 1 ? words[1].Trim() : string.Empty);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Each visible text, the name field's text and each dropdown's selected label, centred where
        /// their anchors put them; red and green texts or answer backgrounds tinted in colour.
        /// </summary>
        public string Picture(bool colour = false)
        {
            // Cells left as '\0' print as spaces, and cells with a null tint print uncoloured.
            var cells = new char[Height, Width];
            var tints = new string[Height, Width];
            // Objects are drawn in creation order, so where two texts overlap the later one's
            // characters win.
            foreach (var item in EngineLoop.Objects.Where(o => o.activeInHierarchy))
            {
                // A Text wins over an InputField or dropdown on the same object; an empty Text
                // does not fall through, since ?? skips only null.
                var text = item.GetComponent<Text>()?.text ?? item.GetComponent<InputField>()?.text ?? Selected(item.GetComponent<Dropdown>());
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // Example: "Best player" pinned at (.3, .85) gives row Round(.15 × 19 = 2.85) = 3,
                // counted from the top since anchors grow upward, and column Round(.3 × 59 = 17.7)
                // = 18 minus 11 / 2 = 5, so it starts at column 13.
                var (x0, y0, x1, y1) = Bounds(item.transform);
                int row = (int)Math.Round((1 - (y0 + y1) / 2) * (Height - 1));
                // Math.Round rounds halves to even: a point at (.5, .5) gives 29.5 and 9.5, so
                // column 30 and row 10.
                int column = (int)Math.Round((x0 + x1) / 2 * (Width - 1)) - text.Length / 2;
                var tint = Tint(item);
                // A text whose row falls outside the grid draws nothing; one running off either
                // side is clipped character by character.
                for (int i = 0; row >= 0 && row < Height && i < text.Length; i++)
                {
                    if (column + i >= 0 && column + i < Width)
                    {
                        cells[row, column + i] = text[i];
                        tints[row, column + i] = tint;
                    }
                }
            }
            var border = "+" + new string('-', Width) + "+";
            var picture = new StringBuilder(border).Append('\n');
            for (int row = 0; row < Height; row++)
            {
                picture.Append('|');
                for (int column = 0; column < Width; column++)
                {
                    var cell = cells[row, column] == '\0' ? " " : cells[row, column].ToString();
                    // Each coloured cell carries its own ANSI colour code and a reset, so colour
                    // never spills into the next cell or the border.
                    picture.Append(colour && tints[row, column] != null ? tints[row, column] + cell + "\x1b[0m" : cell);
                }
                picture.Append("|\n");
            }
            return picture.Append(border).ToString();
        }

        private static string Selected(Dropdown dropdown)
        {
            // Null for a missing dropdown or a value outside its options, which Picture then skips
            // as empty.
            return dropdown == null || dropdown.value < 0 || dropdown.value >= dropdown.options.Count ? null : dropdown.options[dropdown.value].text;
        }

        private static string Tint(GameObject item)
        {
            // The text's own colour and its parent's Image colour, which for an answer slot is the
            // background Slot added; only exact red or green count, red first, and null entries
            // match neither.
            var colours = new[] { item.GetComponent<Text>()?.color, item.transform.parent?.GetComponent<Image>()?.color };
            return colours.Contains(Color.red) ? "\x1b[31m" : colours.Contains(Color.green) ? "\x1b[32m" : null;
        }

        /// <summary>
        /// The area an object's anchors give it inside its parent's, as fractions of the screen.
        /// </summary>
        private static (float, float, float, float) Bounds(Transform item)
        {
            // Areas are worked out from the top object down. Example: the Bang label, pinned at
            // (.5, .5) inside its popup pinned at (.5, .75), gets zero width and height and so
            // lands at (.5, .75) too.
            var (x0, y0, x1, y1) = item.parent == null ? (0f, 0f, 1f, 1f) : Bounds(item.parent);
            // An object without a RectTransform, such as the managers' object, takes its parent's
            // area unchanged.
            if (!(item is RectTransform rect))
            {
                return (x0, y0, x1, y1);
            }
            float width = x1 - x0, height = y1 - y0;
            return (x0 + rect.anchorMin.x * width, y0 + rect.anchorMin.y * height, x0 + rect.anchorMax.x * width, y0 + rect.anchorMax.y * height);
        }

        /// <summary>
        /// A mode's menu button: the menu, results and out-of-questions panels go, the mode's game
        /// screen and answer slots come, and the game starts.
        /// </summary>
        private static void Play(string screen, string slot, int slots, Action notifyUIGameStarted, Action startGame)
        {
            // The panels are addressed by name and Category rather than through fields, so these
            // names must match those Element gave the objects; the UI is told of the start before
            // the mode starts the game.
            Elements.HideUiElement("MainMenu-Panel", Category);
            Elements.HideUiElement("Results", Category);
            Elements.HideUiElement("OutOfQuestions", Category);
            Elements.ShowUiElement(screen, Category);
            for (int i = 1; i <= slots; i++)
            {
                Elements.ShowUiElement(slot + i, Category);
            }
            notifyUIGameStarted();
            startGame();
        }

        /// <summary>
        /// The player picks an option, then the dropdown's change event names the dropdown.
        /// </summary>
        private void Choose(Dropdown dropdown, string option, string dropdownName)
        {
            // "length 4" is rejected since the options are 0 to 3, as is any non-number; the
            // dropdown is then left as it was.
            if (!int.TryParse(option, out var index) || index < 0 || index >= dropdown.options.Count)
            {
                Debug.LogError("No option " + option + "; the options are 0 to " + (dropdown.options.Count - 1));
                return;
            }
            dropdown.value = index;
            Menu.OnDropboxValueChange(dropdownName);
        }

        /// <summary>
        /// A button that opens a file dialog, answered with the typed path (none cancels it).
        /// </summary>
        private static void Dialog(string path, Action click)
        {
            // The path stays in TypedPath after the click; nothing here clears it.
            StandaloneFileBrowser.TypedPath = path;
            click();
        }

        /// <summary>
        /// A mode's game screen: a hidden element holding the mode, with its fields filled.
        /// </summary>
        private GameObject GameScreen<TMode>(string name, GameObject root, Text resultsText, out TMode mode) where TMode : BasicMode
        {
            var screen = Make(name, root, 0, 0, 1, 1);
            Element(screen, false);
            // Added to a hidden screen, the mode is not woken when the root is.
            mode = screen.AddComponent<TMode>();
            mode.Settings = Settings;
            mode.QuestionDatabase = Questions;
            mode.Score = Score;
            mode.OnStart = OnStart;
            mode.SoundManager = SoundManager;
            // Pinned at (.5, .95), this text lands on row Round(.05 × 19 = .95) = 1, just under
            // the top border.
            mode.DebugDificulty = Label(screen, .5f, .95f, "");
            // The mode reads the player's name from the menu's own field, the one the name command
            // writes.
            mode.CurrentPlayerName = Menu.PlayerInputField;
            mode.ResultsText = resultsText;
            return screen;
        }

        /// <summary>
        /// The listeners every game screen holds, the mode's handler before its UI's.
        /// </summary>
        private void ListenForGame(GameObject screen, UnityAction setUIForCurrentQuestion, UnityAction gameEnd, UnityAction onGameEnd)
        {
            // Every game screen gets its own listeners on the same shared events. Time up and
            // running out of questions end the game alike, mode then UI then timer and controller,
            // and only running out of questions also tells the menu.
            Listen(screen, OnCurrentQuestionUpdated, setUIForCurrentQuestion);
            Listen(screen, OnStart, TimeManager.ResetTimer, Controller.StartController);
            Listen(screen, OnTimesUp, gameEnd, onGameEnd, TimeManager.StopTimer, Controller.StopController);
            Listen(screen, OnRunOutOfQuestions, gameEnd, onGameEnd, TimeManager.StopTimer, Controller.StopController, Menu.OnOutofQuestions);
        }

        private static void Listen(GameObject holder, GameEvent gameEvent, params UnityAction[] responses)
        {
            // One listener component per call, with a fresh UnityEvent holding the responses in
            // the given order; on a hidden holder it is not woken until the holder is activated.
            var listener = holder.AddComponent<GameEventListener>();
            listener.Event = gameEvent;
            listener.Response = new UnityEvent();
            foreach (var response in responses)
            {
                listener.Response.AddListener(response);
            }
        }

        /// <summary>
        /// A UI object whose area is the given fraction of its parent's.
        /// </summary>
        private static GameObject Make(string name, GameObject parent, float minX, float minY, float maxX, float maxY)
        {
            // A parent of null gives a top-level object whose area Bounds takes as the whole
            // screen; the RectTransform is what lets the anchors be set.
            var made = new GameObject(name, typeof(RectTransform));
            made.transform.parent = parent?.transform;
            var rect = made.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(minX, minY);
            rect.anchorMax = new Vector2(maxX, maxY);
            return made;
        }

        private static GameObject Spot(string name, GameObject parent, float x, float y)
        {
            // Equal min and max pin a point of zero size, so a text there is centred on that
            // point.
            return Make(name, parent, x, y, x, y);
        }

        private static Text Label(GameObject parent, float x, float y, string text)
        {
            // Every label's object is named Text; nothing here looks labels up by name.
            var label = Spot("Text", parent, x, y).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Dropdown Options(GameObject parent, float x, float y, params string[] labels)
        {
            var dropdown = Spot("Dropdown", parent, x, y).AddComponent<Dropdown>();
            // The options become a new list, one OptionData per label, index 0 first.
            dropdown.options = labels.Select(l => new Dropdown.OptionData(l)).ToList();
            return dropdown;
        }

        private static void Element(GameObject area, bool shown)
        {
            var element = area.AddComponent<UIElement>();
            // The element's name is its object's name, which is how Play's show and hide calls
            // find panels, screens and slots.
            element.elementName = area.name;
            element.elementCategory = Category;
            // With the root still inactive, hiding here sends no OnDisable; the flag only decides
            // whether the object wakes with the root.
            area.SetActive(shown);
        }

        /// <summary>
        /// A hidden element holding a text, which is returned.
        /// </summary>
        private static Text Popup(GameObject screen, string name, float y, string text)
        {
            // Popups sit at the horizontal centre of their screen, at the given height.
            var popup = Spot(name, screen, .5f, y);
            Element(popup, false);
            return Label(popup, .5f, .5f, text);
        }

        /// <summary>
        /// An answer slot: a hidden element with its background image and the answer text as its child.
        /// </summary>
        private static Text Slot(GameObject screen, string name, out Image background)
        {
            var answer = Popup(screen, name, .5f, "");
            // The Image goes on the popup object, the label's parent, which is where Tint looks
            // for an answer's background colour.
            background = answer.transform.parent.gameObject.AddComponent<Image>();
            return answer;
        }
    }
}
