/*
 * Static helpers. They build Resources paths from ids for guest, balloon, title-frame and oden
 * sprites. They also give a gcd by subtraction, timestamps in ticks, and a back-key check that
 * answers once per frame.
 */
using Ralnebex.Json.Entity;
using System;
using UnityEngine;

namespace Ralnebex
{
	public class Utility
    {
		private const string CHARACTER_TILT_FORMAT = "Textures/chara/ch1_{0:D2}_{1:D2}";
		private const string BALLOON_BG_FORMAT = "Textures/balloon/balloon{0:D2}";
		private const string GUCHI_TITLEFRAME_RESOURCE = "Textures/balloon/textindex{0:D2}";
		private const string ODEN_RESOURCE = "Textures/oden/od2_01_{0:D2}";

		public static Sprite GetGuestTilt(int guestId, PopLevel popLevel)
		{
			// Guest ids start at 0 but file numbers start at 1. So id 0 with level 2 loads
			// Textures/chara/ch1_01_02.
			++guestId;
			string path = String.Format(CHARACTER_TILT_FORMAT, guestId, (int)popLevel);
			return Resources.Load<Sprite>(path);
		}

		public static Sprite GetBallonBackground(BalloonType type)
		{
			string path = String.Format(BALLOON_BG_FORMAT, (int)type);
			return Resources.Load<Sprite>(path);
		}

		public static Sprite GetSpoilBallonBackground()
		{
			// A string does not take the D2 format, so the argument is inserted as is and the path
			// ends in balloonxx.
			string path = String.Format(BALLOON_BG_FORMAT, "xx");
			return Resources.Load<Sprite>(path);
		}

		public static Sprite GetOdenSprite(int odenId)
		{
			string path = String.Format(ODEN_RESOURCE, odenId);
			return Resources.Load<Sprite>(path);
		}

		public static Sprite GetTitleFrame(int type)
		{
			string path = String.Format(GUCHI_TITLEFRAME_RESOURCE, type);
			return Resources.Load<Sprite>(path);
		}

		private static string GetCharaFileName(int guestId, int level)
		{
			guestId++;
			// Uses the same numbering as GetGuestTilt, but it writes the level after a fixed '0'.
			// Level 3 gives _03, while level 12 gives _012.
			return "Textures/chara/ch1_" + guestId.ToString().PadLeft(2, '0') + "_0" + level;
		}

		public static Sprite GetCharaSprite(int guestId, int level)
		{
			return Resources.Load<Sprite>(GetCharaFileName(guestId, level));
		}

		public static Texture2D GetCharaTexture(int guestId, int level)
		{
			return Resources.Load<Texture2D>(GetCharaFileName(guestId, level));
		}

		public static int gcd(int a, int b)
		{
			// Euclid by repeated subtraction: gcd(12, 18) sets b to 6, then a to 6, and returns 6.
			// Both arguments must be positive; with one zero and one nonzero argument the loop
			// never ends.
			while (a != b) {
				if (a < b) {
					b = b - a;
				} else {
					a = a - b;
				}
			}
			return a;
		}

		public static long GetCurrentDateTime()
		{
			return DateTime.Now.Ticks;
		}

		public static float GetDiffCurrentDateTime(long oldDateTime)
		{
			long currentDateTime = GetCurrentDateTime();
			// A tick is 100 ns, so dividing by 10,000,000 gives seconds. The long division
			// truncates before the float conversion, so 2.9 s returns 2.
			return ((currentDateTime - oldDateTime) / 10000000);
		}

		static float lastCheckedTime;
		public static bool IsDownBackKey()
		{
			// Time.time does not change within a frame, so only the first caller in a frame can
			// see the key press. Later callers in the same frame get false.
			if (lastCheckedTime != Time.time) {
				lastCheckedTime = Time.time;
				return Input.GetKeyDown(KeyCode.Escape);
			}
			return false;
		}
	}
}
