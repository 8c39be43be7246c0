// The example's typed commands: they run frames, press the HUD's buttons, drag the pads, move
// objects, drive the ad network stand-in and print what the player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.ImageEffects;

public static class Commands
{
	/// <summary>
	/// Every wait advances the engine in fixed steps of this length, so "wait 1" runs 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// Whether the move pad is pressed between stick commands; Drag reads and sets it so that later
	/// stick commands continue one held touch instead of pressing anew.
	/// </summary>
	static bool stickHeld;

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on any locale; a word that is no number throws
	/// FormatException, which Run reports as a bad command.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Run(string line)
	{
		// Null separators split on any whitespace, and RemoveEmptyEntries drops the gaps between
		// repeated spaces, so a blank line gives no words.
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		try
		{
			switch (a[0])
			{
				case "wait":
					// The seconds are rounded to whole frames: "wait 0.5" gives 0.5 / (1/30) = 15
					// frames, while "wait 0.01" rounds to 0 and runs none.
					for (int i = (int)Math.Round(F(a[1]) / FrameTime); i > 0; i--) EngineHost.Frame(FrameTime);
					return "";
				case "call":
					// The argument word is optional; without it, Call gives every parameter its
					// default.
					return Call(a[1], a[2], a.Length > 3 ? a[3] : null);
				case "look":
					// Look presses, drags and releases the pad in one command, while stick leaves
					// the pad held.
					return Drag(linksFromObjects.UIControllerS.touchViewI, F(a[1]), F(a[2]), true);
				case "stick":
					return Drag(linksFromObjects.UIControllerS.touchMoveI, F(a[1]), F(a[2]), false);
				case "move":
					// A dead zombie lies there until it is removed: the next one of that name is meant.
					GameObject g = EngineHost.Objects.FirstOrDefault(o => o.name == a[1] && o.activeInHierarchy && !(o.GetComponent<EnemyData>()?.enemyDead ?? false));
					if (g == null) return "no object " + a[1] + "\n";
					// Words 2 to 4 are world x, y and z; a missing one throws
					// IndexOutOfRangeException and is reported as a bad command.
					g.transform.position = new Vector3(F(a[2]), F(a[3]), F(a[4]));
					return "";
				case "ad":
					// "ad close" takes the ad off screen and fires its Closed callbacks; "ad
					// loaded" makes the initialized full-screen types ready, and any other word
					// clears them.
					if (a[1] == "close") Appodeal.Close();
					else Appodeal.Load(a[1] == "loaded");
					return "";
				case "focus":
					// Only "1" gives focus; any other word takes it away.
					EngineHost.ApplicationFocus(a[1] == "1");
					return "";
				case "show":
					return Show();
			}
			// Reached only when no case above returned.
			return "unknown command: " + a[0] + "\n";
		}
		// ArgumentException: a call that lacks an argument the method has no default for.
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			// The whole line is echoed back so the failing command can be seen in the output.
			return "bad command: " + line + "\n";
		}
	}

	/// <summary>A public method of the first active component of that type, or a static one of a game class (AdCernel).</summary>
	static string Call(string typeName, string method, string arg)
	{
		// Active objects are searched in EngineHost.Objects order, and every component of each is
		// checked; the first whose runtime type's simple name matches wins, whatever its
		// namespace.
		Component target = EngineHost.Objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == typeName);
		// Without an active component, any type of the game's assembly with that name is taken,
		// and only its static methods can then be called.
		Type type = target?.GetType() ?? typeof(tutorial).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
		if (type == null) return "no active " + typeName + "\n";
		// A found component allows only instance methods; a type found without one allows only
		// static methods.
		MethodInfo m = type.GetMethod(method, BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance));
		if (m == null) return typeName + " has no public " + method + "\n";
		// Only the first parameter takes the typed word: a string loses its surrounding quotes,
		// and anything else is converted, so "2.5" becomes a float. Later parameters, and the
		// first one when no word was given, get their declared defaults.
		object[] args = m.GetParameters().Select((p, i) => i > 0 || arg == null ? p.DefaultValue
			: p.ParameterType == typeof(string) ? arg.Trim('"') : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		try
		{
			object result = m.Invoke(target, args);
			// A void method prints nothing; otherwise the result's text is printed, and a null
			// result prints an empty line.
			return m.ReturnType == typeof(void) ? "" : result + "\n";
		}
		catch (TargetInvocationException e)
		{
			// Exceptions thrown inside the game method arrive wrapped; printing the inner message
			// keeps the command loop running.
			return "error: " + e.InnerException.Message + "\n";
		}
	}

	/// <summary>The view pad gets a press, a drag and a release; the move pad is held until "stick 0 0".</summary>
	static string Drag(Image pad, float dx, float dy, bool release)
	{
		// A pad whose object is inactive gets no events.
		if (!pad.gameObject.activeInHierarchy) return pad.name + " is hidden\n";
		TouchPad touch = pad.GetComponent<TouchPad>();
		// Every touch starts at a quarter of the screen's width and height; dx and dy are added to
		// that point in pixels for the drag.
		var centre = new Vector2(Screen.width / 4f, Screen.height / 4f);
		// "stick 0 0" releases the move pad, and lifts it only if it was held; "look 0 0" still
		// presses and releases because release is true.
		if (!release && dx == 0 && dy == 0)
		{
			if (stickHeld) touch.OnPointerUp(new PointerEventData { position = centre });
			stickHeld = false;
			return "";
		}
		// The view pad is pressed anew each time, while the move pad is pressed only on the first
		// stick after a release. After "stick 10 0", a "stick 0 20" moves the same touch to 20
		// pixels above the centre.
		if (release || !stickHeld) touch.OnPointerDown(new PointerEventData { position = centre });
		touch.OnDrag(new PointerEventData { position = centre + new Vector2(dx, dy) });
		if (release) touch.OnPointerUp(new PointerEventData { position = centre + new Vector2(dx, dy) });
		else stickHeld = true;
		return "";
	}

	/// <summary>
	/// Escaping newlines keeps each HUD text on one output line.
	/// </summary>
	static string Q(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

	public static string Show()
	{
		var o = new StringBuilder();
		o.AppendLine($"time {Time.time:0.00} s, time scale {Time.timeScale}");
		uiController ui = linksFromObjects.UIControllerS;
		// Texts are listed whether or not they are enabled, images only while enabled; a text's
		// parent is named unless it sits directly under the HUD, for example a pad's Label.
		foreach (Graphic gr in ui.GetComponentsInChildren<Graphic>())
		{
			// Fill is printed only below 1, so a full bar shows no fill.
			if (gr is Text t) o.AppendLine($"text {t.name}{(t.transform.parent != ui.transform ? " in " + t.transform.parent.name : "")}: {Q(t.text)}");
			else if (gr is Image i && i.enabled) o.AppendLine($"shown {i.name}{(i.fillAmount < 1f ? $" fill {i.fillAmount:0.00}" : "")}{(i.sprite != null ? " sprite " + i.sprite.name : "")}");
		}
		BlurOptimized blur = linksFromObjects.BlurS;
		ScreenOverlay overlay = linksFromObjects.OverlayS;
		// Blur size and overlay intensity are printed only while their effects are enabled.
		o.AppendLine($"blur {(blur.enabled ? blur.blurSize.ToString("0.00") : "off")}, overlay {(overlay.enabled ? overlay.intensity.ToString("0.00") : "off")}");

		healthScript hp = linksFromObjects.HealthScrS;
		shootScript shoot = linksFromObjects.shootScrS;
		Transform player = linksFromObjects.CharacterTrS;
		Transform cam = linksFromObjects.MainCameraTr;
		Animator anim = player.GetComponent<Animator>();
		o.AppendLine($"player: hp {hp.health}/{hp.maxHealth} at {player.position} facing {player.eulerAngles.y:0.0}");
		o.AppendLine($"camera: local {cam.localPosition} pitch {cam.localEulerAngles.x:0.0} world {cam.position}");
		// The weapon line appears only with a current weapon, and it then lists every weapon in
		// weaponList after the current one.
		if (shoot.currentWeap != null)
			o.AppendLine($"weapon {shoot.currentWeap.weapon} {shoot.currentWeap.ammoCurrent}/{shoot.currentWeap.ammoTotal} {shoot.currentWeap.status}, state {shoot.charState?.weapState}, aiming {shoot.isShoot}, "
				+ string.Join(", ", shoot.weaponList.Select(w => $"{w.weapon} {w.ammoCurrent}/{w.ammoTotal} {w.status}")));
		if (anim != null)
			o.AppendLine($"animator: forward {anim.GetFloat("forward"):0.00} sideway {anim.GetFloat("sideway"):0.00}{(anim.enabled ? "" : " off")}"
				+ string.Concat(anim.Playing.Select(p => " playing " + p)));
		o.AppendLine($"score {Enemy.enemyScores}, best {Enemy.enemyMaxScores}, wave {Enemy.enemyCurrentNumWave}");

		// Each active object can give a zombie line, an object line for pickups, meat zones and
		// bombs, or both.
		foreach (GameObject g in EngineHost.Objects.Where(g => g.activeInHierarchy))
		{
			EnemyData z = g.GetComponent<EnemyData>();
			if (z != null)
				o.AppendLine($"zombie {g.name} {z.enemyName} at {g.transform.position} task {Q(z.enemyTask)} hp {z.enemyHP}{(z.enemyDead ? " dead" : "")} distance {z.enemyDistancePlayer:0.0}");
			if (g.GetComponent<supportObjectsScript>() != null || g.GetComponent<EnemyMeatZone>() != null || g.GetComponent<BombExplosion>() != null)
				o.AppendLine($"object {g.name} at {g.transform.position}");
		}
		// Every playing source of every object is listed, including the AudioController pool.
		foreach (AudioSource s in EngineHost.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Where(s => s.isPlaying))
			o.AppendLine($"sound {s.clip.name} volume {s.volume:0.00} 3D {s.spatialBlend:0.00}");
		// The ad on screen is read from Appodeal, but "loaded" asks AdCernel.
		o.AppendLine($"ad: {(Appodeal.OnScreen == Appodeal.INTERSTITIAL ? "interstitial on screen" : Appodeal.OnScreen == Appodeal.REWARDED_VIDEO ? "rewarded video on screen" : "none on screen")}, loaded {(Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial() ? "yes" : "no")}, banner {(Appodeal.BannerShown ? "shown" : "hidden")}");
		foreach (string label in EngineHost.GuiLabels) o.AppendLine("gui: " + label);
		o.AppendLine($"axes: Horizontal {CrossPlatformInputManager.GetAxis("Horizontal"):0.00} Vertical {CrossPlatformInputManager.GetAxis("Vertical"):0.00}");
		return o.ToString();
	}
}
