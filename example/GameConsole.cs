/*
 * Drives the running game from text commands and reports its state as text. Run splits a line into
 * words and dispatches on the first. Touches go through EngineHost.SetTouch and a single Step,
 * while a drag calls the touch panel's pointer handlers frame by frame. A press finds a named
 * Button across all root objects and invokes it, and show and look read the hierarchy and the tube
 * without changing them. LastTouch is the only state kept between commands, and Show and Look read
 * private fields of game scripts by name through SceneBuilder.Get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The player's side of the host: runs frames, puts a finger or the mouse on the screen, presses
/// buttons, and tells what the screen shows. Each command returns what it printed.
/// </summary>
public class GameConsole
{
    /// <summary>
    /// Position of the last touch or move. A release reuses it, so a release sent before any touch
    /// ends at this starting value (540, 960).
    /// </summary>
    private Vector2 LastTouch = new Vector2(540, 960);

    /// <summary>
    /// Returns empty text for commands that print nothing and for blank lines, and the caller
    /// prints only non-empty results. Command words match case-sensitively, so "Show" falls to the
    /// unknown branch.
    /// </summary>
    public string Run(string line)
    {
        // Spaces and tabs both separate words and empty entries are dropped, so "touch
        // 10<tab>20" gives three words.
        string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "wait":
                // A missing seconds argument reads as 0, so a bare wait passes 0 to
                // EngineHost.Run.
                EngineHost.Run(Number(words, 1));
                return "";
            case "touch":
                return Finger(TouchPhase.Began, new Vector2(Number(words, 1), Number(words, 2)));
            case "move":
                return Finger(TouchPhase.Moved, new Vector2(Number(words, 1), Number(words, 2)));
            case "release":
                return Finger(TouchPhase.Ended, LastTouch);
            case "drag":
                return Drag(Number(words, 1), Number(words, 2));
            case "press":
                // With no name given, the search looks for a button whose name is the empty
                // string.
                return Press(words.Length > 1 ? words[1] : "");
            case "show":
                return Show();
            case "look":
                return Look();
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>
    /// Missing words read as 0. Present ones parse with the invariant culture, so "1.5" means one
    /// and a half whatever the machine's locale. float.Parse throws FormatException on a word that
    /// is not a number, and Run does not catch it.
    /// </summary>
    private static float Number(string[] words, int index)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    // A finger through Input touches: the phase lasts one frame.
    private string Finger(TouchPhase phase, Vector2 position)
    {
        LastTouch = position;
        EngineHost.SetTouch(phase, position);
        // One Step makes the phase current for exactly one frame, so a touch and its release take
        // two commands.
        EngineHost.Step();
        return "";
    }

    // The mouse through the touch panel's pointer handlers: down, six moves, up, each in a frame.
    private string Drag(float dx, float dy)
    {
        TouchPanelManager panel = TouchPanelManager.current;
        if (panel == null || !panel.gameObject.activeInHierarchy)
        {
            return "the touch panel is not on the screen";
        }
        // Only data.position changes between steps. pressPosition stays at (540, 960), so every
        // move is offset from the same origin, not from the previous move.
        PointerEventData data = new PointerEventData();
        data.pressPosition = new Vector2(540, 960);
        EngineHost.Step(panel.OnPointerDown);
        // With dx = 120 the moves reach 20, 40, 60, 80, 100 and 120 to the right of the press
        // point, so the last one lands on the full offset.
        for (int i = 1; i <= 6; i++)
        {
            data.position = data.pressPosition + new Vector2(dx * i / 6f, dy * i / 6f);
            // The lambda captures the one data object, so each step sees the position set just
            // before it.
            EngineHost.Step(() => panel.OnDragDelegate(data));
        }
        EngineHost.Step(panel.OnPointerUp);
        return "";
    }

    private string Press(string name)
    {
        Button found = null;
        // The search keeps the last visible button with this name, or the first one found if none
        // is visible. A name is reported as not on the screen only when no copy of it is shown.
        foreach (GameObject root in EngineHost.RootObjects())
        {
            foreach (Button button in root.GetComponentsInChildren<Button>(true))
            {
                if (button.gameObject.name == name && (found == null || Visible(button.gameObject)))
                {
                    found = button;
                }
            }
        }
        // The checks run in order: missing, hidden, disabled. Each returns a message, and no frame
        // passes.
        if (found == null)
        {
            return "no button " + name;
        }
        if (!Visible(found.gameObject))
        {
            return name + " is not on the screen";
        }
        if (!found.interactable)
        {
            return name + " is disabled";
        }
        // A page that the press loads is built next frame and starts the frame after.
        EngineHost.Step(found.onClick.Invoke);
        EngineHost.Step();
        EngineHost.Step();
        return "";
    }

    // Active, and no canvas above it switched off.
    private static bool Visible(GameObject go)
    {
        // activeInHierarchy already covers inactive parents. The loop adds the case
        // activeInHierarchy misses: a disabled Canvas on the object or any ancestor hides UI while
        // leaving the objects active.
        if (!go.activeInHierarchy)
        {
            return false;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
        }
        return true;
    }

    public string Show()
    {
        // Output comes in three blocks: UI grouped by canvas, the world block when a tube exists,
        // then the playing audio. TrimEnd drops the final newline.
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in EngineHost.RootObjects())
        {
            ShowUI(root.transform, text, 0, false);
        }
        if (MainCylinderController.current != null)
        {
            ShowWorld(text);
        }
        List<string> playing = new List<string>();
        // A second pass over the roots. GetComponentsInChildren without true skips inactive
        // objects.
        foreach (GameObject root in EngineHost.RootObjects())
        {
            foreach (AudioSource source in root.GetComponentsInChildren<AudioSource>())
            {
                if (source.isPlaying)
                {
                    // The clip name is added only when it differs from the object's name, so a
                    // source made by SceneBuilder.Sound, whose clip shares its name, prints the
                    // name alone. "paused" marks sources that AudioListener.pause silences.
                    playing.Add(source.gameObject.name + (source.clip != null && source.clip.name != source.gameObject.name ? " (" + source.clip.name + ")" : "") + (AudioListener.pause && !source.ignoreListenerPause ? " paused" : ""));
                }
            }
        }
        text.AppendLine("playing: " + (playing.Count == 0 ? "nothing" : string.Join(", ", playing)));
        return text.ToString().TrimEnd();
    }

    private static void ShowUI(Transform t, StringBuilder text, int depth, bool inCanvas)
    {
        // Outside any canvas nothing prints, but the walk continues so deeper canvases are still
        // found. An enabled canvas writes its children into its own builder at depth 0 and adds
        // its [name] header only if they produced lines, so an empty canvas leaves no trace. A
        // disabled canvas hides its whole subtree, matching Visible.
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
        {
            return;
        }
        Canvas canvas = go.GetComponent<Canvas>();
        if (canvas != null)
        {
            if (!canvas.enabled)
            {
                return;
            }
            StringBuilder lines = new StringBuilder();
            foreach (Transform child in t)
            {
                ShowUI(child, lines, 0, true);
            }
            if (lines.Length > 0)
            {
                text.AppendLine("[" + go.name + "]");
                text.Append(lines);
            }
            return;
        }
        else if (inCanvas)
        {
            // Only objects with something to describe get a line and raise the indent, so a bare
            // container's children print at its own depth. Example: canvas, then Panel with
            // nothing, then a Play button prints Play at depth 0.
            string line = Describe(go);
            if (line != null)
            {
                text.AppendLine(new string(' ', 2 * depth) + go.name + ": " + line);
                depth++;
            }
        }
        foreach (Transform child in t)
        {
            ShowUI(child, text, depth, inCanvas);
        }
    }

    private static string Describe(GameObject go)
    {
        // Parts come in a fixed order: quoted text, button state, slider value, then the image's
        // sprite, fill and tint. Returns null when none apply, so ShowUI prints no line.
        List<string> parts = new List<string>();
        TMP_Text label = go.GetComponent<TMP_Text>();
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
        {
            parts.Add("\"" + label.text + "\"");
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            parts.Add(button.interactable ? "button" : "button (disabled)");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add(slider.value + "/" + slider.maxValue);
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            if (image.sprite != null)
            {
                parts.Add(image.sprite.name);
            }
            // A fill of 1 is omitted, and 0.25 prints "fill 0.25".
            if (image.fillAmount < 1f)
            {
                parts.Add("fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
            }
            // White is skipped and other colours print as hex, e.g. (1, 0.5, 0) as #FF7F00.
            if (image.color != Color.white)
            {
                parts.Add(Hex(image.color));
            }
        }
        return parts.Count == 0 ? null : string.Join(" ", parts);
    }

    private static void ShowWorld(StringBuilder text)
    {
        // Called only when MainCylinderController.current exists. It also dereferences the current
        // instances of GameTimerManager, MainAvatarController, HyperAvatarManager,
        // HelixColorManager, CurvedWorldAnimationGeneralManager, PostProcessingManager and
        // InGameContextualInfoManager.
        text.AppendLine("[world]");
        text.AppendLine("  speed " + MainCylinderController.current.GetCylinderSpeed().ToString("F2", CultureInfo.InvariantCulture)
            + ", tube turned " + MainCylinderController.current.GetRotation().ToString("F1", CultureInfo.InvariantCulture)
            + "°, time " + GameTimerManager.current.GetTime().ToString(@"mm\:ss\.f")
            + ", time scale " + Time.timeScale.ToString("F2", CultureInfo.InvariantCulture));
        // Private fields are read by name through reflection, and a field name that does not exist
        // makes SceneBuilder.Get throw ArgumentException.
        Transform model = ((Transform)SceneBuilder.Get(MainAvatarController.current, "AvatarPrefabContainerTransform"));
        GameObject avatarGeometry = (GameObject)SceneBuilder.Get(MainAvatarController.current, "AvatarGeometryContainer");
        foreach (Transform child in model)
        {
            // One line is printed per model under the container. The texture named is the selected
            // avatar's material texture, the same on every line.
            HyperAvatarScriptableObject avatar = HyperAvatarManager.current.GetSelectedAvatar_SO();
            Texture texture = avatar.AvatarMaterial.mainTexture;
            text.AppendLine("  avatar " + child.gameObject.name + " (" + (texture != null ? texture.name : "no texture") + ")"
                + (avatarGeometry.activeSelf ? "" : " hidden") + ", yaw "
                + Signed(avatarGeometry.transform.localEulerAngles.y) + "°, tilt " + Signed(((GameObject)SceneBuilder.Get(MainAvatarController.current, "DirectionRotationContainer")).transform.localEulerAngles.z) + "°");
        }
        Material helix = (Material)SceneBuilder.Get(HelixColorManager.current, "CylinderSectionMaterial");
        VacuumShaders.CurvedWorld.CurvedWorld_Controller bend = (VacuumShaders.CurvedWorld.CurvedWorld_Controller)SceneBuilder.Get(CurvedWorldAnimationGeneralManager.current, "mCurvedWorld_Controller");
        SleekRender.SleekRenderSettings vignette = (SleekRender.SleekRenderSettings)SceneBuilder.Get(PostProcessingManager.current, "SleekSettings");
        text.AppendLine("  helix wire " + Hex(helix.GetColor("_V_WIRE_Color")) + " solid " + Hex(helix.GetColor("_Color"))
            + ", bend " + bend._V_CW_Bend_X.ToString("F2", CultureInfo.InvariantCulture) + "/" + bend._V_CW_Bend_Y.ToString("F2", CultureInfo.InvariantCulture)
            + ", vignette " + (vignette.vignetteEnabled ? "on" : "off"));
        List<string> effects = new List<string>();
        foreach (GameObject root in EngineHost.RootObjects())
        {
            foreach (ParticleSystem effect in root.GetComponentsInChildren<ParticleSystem>())
            {
                if (effect.isPlaying)
                {
                    effects.Add(effect.gameObject.name);
                }
            }
        }
        if (effects.Count > 0)
        {
            text.AppendLine("  effects " + string.Join(" ", effects));
        }
        List<string> popups = new List<string>();
        // Only active TextMeshPro texts under LevelContainer are listed, since no true argument is
        // passed.
        foreach (TextMeshPro popup in InGameContextualInfoManager.current.LevelContainer.gameObject.GetComponentsInChildren<TextMeshPro>())
        {
            popups.Add(popup.text);
        }
        if (popups.Count > 0)
        {
            text.AppendLine("  pop-ups " + string.Join(" ", popups));
        }
    }

    // The next items up the tube, nearest first, at their angle from the avatar (0 = in its way).
    public string Look()
    {
        // Collects items from each section no more than 0.3 below the avatar, keyed by height
        // above it, and prints the six nearest. START and END come from section name prefixes, and
        // gates and walls from their collider scripts.
        if (MainCylinderController.current == null)
        {
            return "no tube on the screen";
        }
        GameObject container = (GameObject)SceneBuilder.Get(MainCylinderController.current, "SectionsContainer");
        List<KeyValuePair<float, string>> items = new List<KeyValuePair<float, string>>();
        foreach (Transform section in container.transform)
        {
            // Height is the section's world Y minus AvatarHeight, the avatar's Y in SceneBuilder's
            // layout, so 0 is level with the avatar.
            float up = section.position.y - SceneBuilder.AvatarHeight;
            if (up < -0.3f)
            {
                continue;
            }
            if (section.gameObject.name.StartsWith("SectionSTART"))
            {
                items.Add(new KeyValuePair<float, string>(up, "START"));
            }
            else if (section.gameObject.name.StartsWith("SectionEND"))
            {
                items.Add(new KeyValuePair<float, string>(up, "END"));
            }
            foreach (FlagOKColliderManager gate in section.gameObject.GetComponentsInChildren<FlagOKColliderManager>())
            {
                // The opening width w is the X scale of the collider's parent. Taken as a chord of
                // the radius-1 tube, it spans 2·atan2(w/2, √(1 − w²/4)) degrees: w = 1 gives
                // 2·atan2(0.5, 0.866) = 60°.
                float width = gate.transform.parent.localScale.x;
                items.Add(new KeyValuePair<float, string>(up, "gate at " + Signed(Angle(gate.transform.position)) + "° (opening " + (2f * Mathf.Atan2(width / 2f, Mathf.Sqrt(1 - width * width / 4f)) * Mathf.Rad2Deg).ToString("F0") + "°)"));
            }
            foreach (WallColliderTrigger wall in section.gameObject.GetComponentsInChildren<WallColliderTrigger>())
            {
                items.Add(new KeyValuePair<float, string>(up, "wall at " + Signed(Angle(wall.transform.position)) + "°"));
            }
        }
        // List.Sort is not stable, so items at the same height may print in any order among
        // themselves.
        items.Sort((a, b) => a.Key.CompareTo(b.Key));
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < items.Count && i < 6; i++)
        {
            text.AppendLine(items[i].Key.ToString("F1", CultureInfo.InvariantCulture) + " up: " + items[i].Value);
        }
        // The nothing-ahead message depends on the whole list, not only the six printed lines.
        return items.Count == 0 ? "nothing ahead" : text.ToString().TrimEnd();
    }

    private static float Angle(Vector3 p)
    {
        // This is the angle around the Y axis measured from the avatar's side (x = 0, z = −1),
        // which gives 0. A point at x = −1, z = 0 gives +90, and one at x = 1 gives −90.
        return Mathf.Atan2(-p.x, -p.z) * Mathf.Rad2Deg;
    }

    private static string Signed(float degrees)
    {
        // DeltaAngle folds any value into −180..180, so 270 prints as "-90". Non-negative values
        // get an explicit plus sign.
        degrees = Mathf.DeltaAngle(0, degrees);
        return (degrees >= 0 ? "+" : "") + degrees.ToString("F0", CultureInfo.InvariantCulture);
    }

    private static string Hex(Color c)
    {
        // Each channel is scaled to 0..255 and truncated, not rounded, so 0.5 becomes 127, printed
        // as 7F. Alpha is left out.
        return "#" + ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2");
    }
}
