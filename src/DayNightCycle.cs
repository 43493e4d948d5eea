using UnityEngine;
using System;

/**
 * A time/date-oriented day/night cycle manager.
 *
 * The idea is that days all have 24 hours, and every day is the same
 * length measured in "real world" time (which we call game time, to avert
 * confusion caused by the "in real life" vs. "in game" terminology).
 *
 * As such, there needs to be a global notion of time shared by all objects
 * in the scene. This script includes that notion of time (see property
 * gameTime).
 *
 * On the time side, we don't support any sort of "hop ahead" in time, since
 * it would cause a desync in time.
 *
 * We scale off of a constant "game second", which is a number that
 * represents how many seconds in the game per second off the game (a
 * default of 60, so 1 game second would be game-60-seconds).
 */
public class DayNightCycle : MonoBehaviour
{
    public long startTicks;

	public bool automaticallyTick = true;
	public int gameSecondsPerRealSecond = 60;
	public float lengthOfDay = 0.5f;

	public Light sunlight;
	public Color[] sunlightColors;
	public float max_sunlight = 0.6f;
	public Color[] moonlightColors;
	public float max_moonlight = 0.2f;
	public Color dayAmbient = new Color(0.4f,0.4f,0.4f,255);
	public Color nightAmbient = new Color(0.2f,0.2f,0.2f,255);
	public Color dayFog;
	public Color nightFog;
	float seconds;//within a day
	float seconds_in_day = 86400;
	float day_percent;
	float half_day_length_percent;
	float seconds_of_sunlight;
	float seconds_of_night;
	float dawn;
	float sunset;
	float intended_sun_angle;

	public bool modifySkybox = true;

	public GUIText timeDisplay;
	System.DateTime _gameTime;
	public System.DateTime gameTime {
		get { return _gameTime; }
		set {
			_gameTime = value;
			// Seconds since midnight are rebuilt from the clock on every set, so the later wrap in
			// OnTick never drifts from gameTime.
			seconds = gameTime.Hour*60*60;
			seconds += gameTime.Minute*60;
			seconds += gameTime.Second;
		}
	}

	void Start()
	{
		gameTime = new DateTime(42, 4, 1, 10, 0, 0);
		SetDayLength(lengthOfDay);
		OnTick(0);
	}
	void Update()
	{
		if(automaticallyTick)
			OnTick(Time.deltaTime);
	}

	/**
	 * This function represents the core of the day/night system: calculating
	 * the time and updating everything else as appropriate. It should be
	 * called once per frame (or so; it's called in update, you can do it
	 * however you want).
	 */
	public void OnTick(float deltaTime)
	{
		// Scaled by gameSecondsPerRealSecond; at the default 60 one real second advances the clock
		// one in-game minute.
		gameTime = gameTime.AddSeconds(deltaTime*gameSecondsPerRealSecond);

		// Calculate dates and angles
		if(seconds >= seconds_in_day)
			seconds -= seconds_in_day;
		updateSun();

		// Set the time display
		if(timeDisplay)
			timeDisplay.text = gameTime.ToLongDateString()+"\n"+gameTime.ToLongTimeString();
	}

	/** Called to change the length of day dynamically */
	void SetDayLength(float length)
	{
		lengthOfDay = length;
		// Dawn and sunset sit symmetrically around noon, half the daylight fraction on each side.
		half_day_length_percent = lengthOfDay/2;
		seconds_of_sunlight = (seconds_in_day) * (lengthOfDay);
		seconds_of_night = (seconds_in_day) * (1-(lengthOfDay));
		dawn = (seconds_in_day) * (0.5f - half_day_length_percent);
		sunset = (seconds_in_day) * (0.5f + half_day_length_percent);
	}

	/** Updates the sun angle, color, etc. */
	void updateSun()
	{
		float intendedSunIntensity = 0;
		Color intendedSunColor = Color.black;

		day_percent = 0;
		intended_sun_angle = 0;
		// Sun is only up strictly between dawn and sunset; outside that window angle and intensity
		// stay 0 and the colour stays black. With lengthOfDay 0.5, dawn is 21600 (6:00) and sunset
		// 64800 (18:00).
		if(seconds > dawn && seconds < sunset)
		{
			float local_seconds = seconds-dawn;
			day_percent = local_seconds/seconds_of_sunlight;
			intended_sun_angle = Mathf.Lerp(0, 180, day_percent);
			// Intensity ramps over the first and last quarter of daylight and is clamped to 1 in
			// between, so with max_sunlight 0.6 the sun reaches 0.6 at day_percent 0.25 and stays
			// there until 0.75.
			float in_intensity = day_percent*4;
			if(day_percent > 0.5f)
				in_intensity = (1-day_percent)*4;
			intendedSunIntensity = Mathf.Lerp(0, max_sunlight, Mathf.Min(in_intensity, 1));

			if(sunlightColors.Length > 1)
			{
				// Daylight is split into Length-1 equal spans, one per pair of neighbouring
				// colours. With 3 colours and 43200 s of sunlight, each span is 21600 s, and
				// local_seconds 30000 gives index 1 at lerp 0.39.
				float color_distance = (seconds_of_sunlight) / (sunlightColors.Length-1);
				int color_index = (int)Mathf.Floor(local_seconds/color_distance);
				float color_lerp = (local_seconds-color_index*color_distance)/color_distance;
				intendedSunColor = Color.Lerp(sunlightColors[color_index], sunlightColors[color_index+1], color_lerp);
			}
			else if(sunlightColors.Length == 1)
			{
				intendedSunColor = sunlightColors[0];
			}
		}

		// Pitch runs 0 to 180 across daylight, rising from one horizon and setting on the other,
		// at a fixed 45 degree yaw.
		sunlight.transform.eulerAngles = new Vector3(intended_sun_angle, 45, 0);
		sunlight.intensity = intendedSunIntensity;
		sunlight.color = intendedSunColor;

		// Change skybox / shadows / ambient
		Color skyNight = new Color(0,0,0,0);
		Color skyDay = Color.white;
		if(modifySkybox)
		{
			RenderSettings.skybox.SetColor ("_Tint", Color.Lerp(skyNight, skyDay, intendedSunIntensity));
			RenderSettings.skybox.SetColor ("_Color", Color.Lerp(skyNight, skyDay, intendedSunIntensity));
		}
		// The 0.2 offset keeps fog and ambient partly toward the day colour even at zero sun
		// intensity; Lerp clamps t above 1.
		RenderSettings.fogColor = Color.Lerp(nightFog, dayFog, intendedSunIntensity+0.2f);
		RenderSettings.ambientLight = Color.Lerp(nightAmbient, dayAmbient, intendedSunIntensity+0.2f);
	}
}
