using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BeastBreaker;
using BeastBreaker.Data;
using BeastBreaker.Expedition;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Expedition
{
    /// <summary>Does Unity's part for the Expedition: loads the scene, runs frames with the typed input, and reads
    /// what the screen shows.</summary>
    public class ExpeditionGame
    {
        public const string Commands = "gui <label> | tap <x> <y> <z> | click <text> | key <KeyCode> | type <text>";

        /// <summary>
        /// Maps a RegionObject's type name to its map letter. AppendMap indexes this without a
        /// fallback, so every RegionObject type that can sit on a cell needs an entry here.
        /// </summary>
        static readonly Dictionary<string, char> symbols = new Dictionary<string, char>
        {
            ["Settlement"] = 'S', ["Beast"] = 'B', ["Crystal"] = 'C', ["Material"] = 'M',
            ["Obstacle"] = 'O', ["Tower"] = 'T', ["Tracks"] = 't', ["Lure"] = 'L',
        };

        public ExpeditionGame(int? seed = null)
        {
            // Seeding before the scene is built makes the UnityEngine.Random draws made from here
            // on repeat for the same seed.
            if (seed != null)
                UnityEngine.Random.InitState(seed.Value);
            SceneManager.AddScene("Expedition", ExpeditionScene.Build);
            // HomeBase and Battle are bare objects carrying a SceneReport, so a transition to
            // either shows the handed-over data through Screen.
            SceneManager.AddScene("HomeBase", () => new GameObject("HomeBase").AddComponent<SceneReport>());
            SceneManager.AddScene("Battle", () => new GameObject("Battle").AddComponent<SceneReport>());
            SceneManager.LoadScene("Expedition");
            PlayerLoop.Frame();
        }

        static RegionViewController rvc => VoSingleton<RegionViewController>.I;

        /// <summary>Runs the command as one frame's input, then frames until nothing waits on game time.</summary>
        public void Do(string command)
        {
            // The limit of two keeps everything after the first space as one argument, so "click
            // Open map" passes "Open map". A command with no space gets an empty argument.
            string[] words = command.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "gui": PlayerLoop.Frame(guiButton: arg); break;
                    case "tap": PlayerLoop.Frame(pointerDown: ScreenPointOf(arg)); break;
                    // The button is looked up before the frame runs, so a missing label throws
                    // here and no frame runs. The click is then delivered as that frame's event.
                    case "click": PlayerLoop.Frame(events: FindButton(arg).onClick.Invoke); break;
                    // Enum.Parse throws ArgumentException on an unknown KeyCode name, which the
                    // catch below prints.
                    case "key": PlayerLoop.Frame(key: Enum.Parse<KeyCode>(arg)); break;
                    case "type":
                        // Only the first input field that Unity finds receives the text, and it is
                        // set inside the frame.
                        TMP_InputField field = UnityEngine.Object.FindObjectOfType<TMP_InputField>() ?? throw new ArgumentException("No input field is shown");
                        PlayerLoop.Frame(events: () => field.text = arg);
                        break;
                    default: throw new ArgumentException("Commands: " + Commands);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                // Bad input prints the message and returns before any follow-up frames, so the
                // game is left as it was. Exceptions of other types propagate to the caller.
                Console.WriteLine(e.Message);
                return;
            }
            // At least one more frame always runs. After that, frames continue while
            // PlayerLoop.idle is false, up to 1000, so work that never settles cannot hang the
            // command.
            for (int i = 0; i == 0 || i < 1000 && !PlayerLoop.idle; i++)
                PlayerLoop.Frame();
        }

        Vector3 ScreenPointOf(string coords)
        {
            // "1 -1 0" parses to {1, -1, 0}. A non-integer throws FormatException, and a count
            // other than three matches no view and reports "No hex at".
            int[] c = coords.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            RegionCellView view = UnityEngine.Object.FindObjectsOfType<RegionCellView>()
                .FirstOrDefault(v => c.Length == 3 && v.cell.coords == new Vector3(c[0], c[1], c[2]));
            if (view == null)
                throw new ArgumentException($"No hex at ({coords})");
            // Projects the hex's world position through the region camera, giving the screen point
            // that receives the pointer-down.
            return rvc.regionCamera.WorldToScreenPoint(view.transform.position);
        }

        /// <summary>The topmost button with that label: the UI draws later objects over earlier ones.</summary>
        static Button FindButton(string label)
        {
            // The label must equal, exactly and case-sensitively, the TMP_Text on the button's own
            // object. Disabled buttons and buttons under a click-blocking or hidden group are
            // passed over.
            return UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.interactable && !Hidden(b, true) && b.GetComponent<TMP_Text>()?.text == label)
                ?? throw new ArgumentException($"No button \"{label}\" can be clicked");
        }

        /// <summary>Under a canvas group that hides it, or that blocks clicks when <paramref name="toClicks"/>.</summary>
        static bool Hidden(Component c, bool toClicks = false)
        {
            // Walks from the component's own transform up to the root. Any CanvasGroup on the way
            // with alpha exactly 0 hides it; when toClicks is set, one with blocksRaycasts off
            // does too.
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && (group.alpha == 0 || toClicks && !group.blocksRaycasts))
                    return true;
            }
            return false;
        }

        /// <summary>What the screen shows: the texts and buttons of each panel, the camera, and the hex map.</summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            SceneReport report = UnityEngine.Object.FindObjectOfType<SceneReport>();
            if (report != null)
                return $"== Scene {report.name}\n{report.text}";

            string panel = null;
            foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                // Button comes first, so a text on a button's object yields null here and the
                // button shows its label instead. Disabled buttons read "[-label-]". Rich-text
                // tags are stripped, so "<b>Go</b>" shows as "Go". A text named "Gold:" is
                // prefixed with "Gold: ".
                string shown = c switch
                {
                    Button b => b.interactable ? $"[{b.GetComponent<TMP_Text>().text}]" : $"[-{b.GetComponent<TMP_Text>().text}-]",
                    TMP_Text t when t.GetComponent<Button>() == null => (t.name.EndsWith(":") ? t.name + " " : "") + Regex.Replace(t.text, "<[^>]+>", ""),
                    TMP_InputField f => $"<{f.text}_>",
                    _ => null,
                };
                // An empty text would still show as "Gold: " through its name prefix. The pattern
                // check drops it, along with anything hidden by a CanvasGroup.
                if (string.IsNullOrEmpty(shown) || c is TMP_Text { text: "" } || Hidden(c))
                    continue;
                string panelName = PanelOf(c.transform);
                // Consecutive items of one panel are joined by " | ", and a new panel starts a new
                // line with "Name: ". Grouping follows the order FindObjectsOfType returns, so a
                // panel whose items interleave with another's appears on several lines.
                screen.Append(panelName == panel ? " | " : (panel == null ? "" : "\n") + panelName + ": ").Append(shown);
                panel = panelName;
            }
            screen.AppendLine();
            if (PlayerLoop.guiButtons.Count > 0)
                screen.AppendLine("GUI: " + string.Join(" | ", PlayerLoop.guiButtons.Select(b => $"[{b}]")));
            // Any offset of the world camera from the scene's resting position is reported as
            // shaking.
            if (WorldCamera.I.transform.localPosition != ExpeditionScene.cameraPosition)
                screen.AppendLine("(the camera shakes)");
            // The map is drawn only once a region is set and its cells have views.
            if (rvc.region != null && UnityEngine.Object.FindObjectOfType<RegionCellView>() != null)
                AppendMap(screen);
            return screen.ToString();
        }

        static string PanelOf(Transform t)
        {
            // Climbs until the parent is named "UI" or is a root, and returns the name just below
            // it. For UI/Shop/Header/Label this returns "Shop"; a root object returns its own
            // name.
            while (t.parent != null && t.parent.name != "UI" && t.parent.parent != null)
                t = t.parent;
            return t.name;
        }

        static void AppendMap(StringBuilder screen)
        {
            // Keyed by cube coordinates, so two views with the same coords would make ToDictionary
            // throw.
            Dictionary<Vector3, RegionCellView> views = UnityEngine.Object.FindObjectsOfType<RegionCellView>().ToDictionary(v => v.cell.coords);
            // Objects are keyed by parent transform, which Hex matches to a cell's objectView.
            // Only objects placed directly under an objectView appear, at most one per parent.
            Dictionary<Transform, RegionObject> shown = UnityEngine.Object.FindObjectsOfType<RegionObject>()
                .Where(o => o.transform.parent != null).ToDictionary(o => o.transform.parent);
            string Hex(Vector3 coords)
            {
                RegionCellView view = views[coords];
                // Each hex is two characters: "? " when unexplored; otherwise the object's letter
                // or ".", then "@" on the avatar, "~" under fog, or a space. A beast in fog reads
                // "B~".
                if (view.unexplored.activeSelf)
                    return "? ";
                char symbol = shown.TryGetValue(view.objectView.transform, out RegionObject obj) ? symbols[obj.GetType().Name] : '.';
                return symbol + (coords == rvc.avatarCoords ? "@" : view.fogOfWar.activeSelf ? "~" : " ");
            }

            int n = rvc.region.size;
            screen.AppendLine("Map: @ you, ? unexplored, ~ fog, . open, S settlement, B beast, C crystal, M material, O obstacle, T tower, t tracks, L lure");
            screen.AppendLine("Each row has one z; x falls by one a hex to the right; y = -x-z.");
            for (int z = -n; z <= n; z++)
            {
                // Cells satisfy x+y+z=0 with each coordinate within n, so row z runs x from min(n,
                // n-z) down to max(-n, -n-z). With n=2, row z=1 holds x=1..-2, four hexes, and row
                // z=-2 holds x=2..0, three hexes.
                int xMax = Math.Min(n, n - z);
                // Each hex takes four characters, so indenting by 2·|z| shifts each row half a hex
                // and the rows form a hexagon.
                screen.Append($"z={z,2} x={xMax,2}: ").Append(' ', Math.Abs(z) * 2);
                for (int x = xMax; x >= Math.Max(-n, -n - z); x--)
                    screen.Append(Hex(new Vector3(x, -x - z, z))).Append("  ");
                screen.AppendLine();
            }
            Vector3 at = rvc.avatarCoords;
            // Neighbours off the map fail views.ContainsKey and are left out, so edge cells list
            // fewer.
            screen.AppendLine($"You are at {at.x} {at.y} {at.z}. Around you: " + string.Join(", ", Region.neighborDirs
                .Select(d => at + d).Where(views.ContainsKey).Select(c => $"{c.x} {c.y} {c.z} {Hex(c).Trim()}")));
        }
    }

    /// <summary>Stands in for the HomeBase and Battle scenes, which are not part of the Expedition: shows the data
    /// that the Expedition hands to them.</summary>
    public class SceneReport : MonoBehaviour, ISceneDataReceiver
    {
        public string text = "";
        public ExpeditionData expeditionData;
        public TrackingData trackingData;

        public void OnReceivedData(SceneData data)
        {
            // GetData gives null for a type that wasn't passed. ExpeditionData is required because
            // the next line dereferences it; TrackingData is optional.
            expeditionData = data.GetData<ExpeditionData>();
            trackingData = data.GetData<TrackingData>();
            text = $"ExpeditionData: beast {expeditionData.beast.identity.displayName}, level {expeditionData.beast.level}";
            // Without TrackingData the report ends after the ExpeditionData line.
            if (trackingData == null)
                return;
            TrackingData t = trackingData;
            // Empty consumable slots (null) show as "-". The stats are listed by display name and
            // accumulated value.
            text += $"\nTrackingData: beast {t.beastIdentity.displayName} (strength {t.beastStats.strength.amount}, defense {t.beastStats.defense.amount}, " +
                $"level {t.beastStats.level.amount}, rampage {t.beastStats.aggro.amount}; " +
                string.Join(", ", t.beastStats.modifiers.Select(m => $"{m.type} {m.conditionType}")) + $"), essence {t.essenceType} {t.essenceStrength}, " +
                $"items [{string.Join(", ", t.consumables.Select(c => c == null ? "-" : c.displayName))}], " +
                $"{(t.didPlayerStartFight ? "the player" : "the beast")} started the fight; " + string.Join(", ", t.stats.Select(s => $"{s.displayName} {s.value}"));
        }
    }
}
