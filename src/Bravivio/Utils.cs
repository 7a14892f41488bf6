/*
 * Picks a level number for a category and difficulty while steering away from recently played
 * ones. It records the pick in the saved recent-levels history, loads that level asset from
 * Resources, then remaps its square character grid and answer coordinates through one of eight
 * grid symmetries chosen by region number.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Bravivio
{
	public class Utils
	{
		const int REGION_COUNT = 8;
		public static GameSearchLevel Load(string category, int difficulty)
		{
			// Queue order makes the front entries the oldest, so they are dropped first.
			var lastLevels = new Queue<int>(Prefs.GetLastTenLevels(category, difficulty));

			 // The int overload of Range excludes the upper bound, so with 3 recent levels the
			 // pick is 0..75.
			 GameState.level = UnityEngine.Random.Range(0, 79 - lastLevels.Count);

            // A pick matching a recent level moves to slot 79 - count + index; with 3 recent
            // levels, matching index 1 gives 77.
            var index = lastLevels.ToList().IndexOf(GameState.level);
            if (index != -1)
            {
                GameState.level = 79 - lastLevels.Count + index;
            }

			// Trims to nine so the history holds ten after the enqueue.
			while (lastLevels.Count >= 10){
				lastLevels.Dequeue();
			}
			lastLevels.Enqueue(GameState.level);
			Prefs.SetLastTenLevels(category, difficulty, lastLevels.ToList());

            GameSearchLevel level = Resources.Load<GameSearchLevel>("Levels/" + category + "/DIFFICULTY_" + difficulty + "/Level_" + GameState.level);
			level = Change(level);
			return level;


		}

        /// <summary>
        /// Mutates the loaded level in place and returns the same object.
        /// </summary>
        static GameSearchLevel Change(GameSearchLevel gameLevel)
		{
			var randomClass = new System.Random();
			int region = randomClass.Next(0, REGION_COUNT);
            region = 6;
			// The grid is treated as square, with its side equal to the row count, so each row
			// needs at least that many characters.
			char[,]  tempMap = new char[gameLevel.map.Length,gameLevel.map.Length];

			for (int i = 0; i < gameLevel.map.Length; ++i)
			{
				for (int j = 0; j < gameLevel.map.Length; ++j)
				{
					Vector2 realCoord = GetRealCoordinates(region, i, j, gameLevel.map.Length);
					tempMap[(int)realCoord.x, (int)realCoord.y] = gameLevel.map[i][j];
				}
			}
			for (int i = 0; i < gameLevel.map.Length; ++i)
			{
				string newline = string.Empty;
				for (int j = 0; j < gameLevel.map.Length; ++j)
				{
					// Indexes are read swapped, so row i is built from column i of tempMap.
					newline += tempMap[j, i];
				}
				gameLevel.map[i] = newline;
			}

			// Loops over a copy because the body writes back into Answers.
			Dictionary<string,string> copyOfAnswers = new Dictionary<string, string>(gameLevel.Answers);
			foreach (var p in copyOfAnswers)
			{
                // Each answer must be four comma-separated integers, two coordinate pairs;
                // int.Parse throws otherwise.
                string[] ans = p.Value.Split(',');
				int a = int.Parse(ans[0]);
				int b = int.Parse(ans[1]);
				int c = int.Parse(ans[2]);
				int d = int.Parse(ans[3]);

				Vector2 realCoord1 = GetRealCoordinates(region, a, b, gameLevel.map.Length);
				Vector2 realCoord2 = GetRealCoordinates(region, c, d, gameLevel.map.Length);
                // Components are written in y,x order, matching the swapped grid read.
                gameLevel.Answers[p.Key] = realCoord1.y + "," + realCoord1.x + "," + realCoord2.y + "," + realCoord2.x;

			}

			return gameLevel;

		}
		/// <summary>
		/// border becomes the last index; with side 10, case 2 maps (0,3) to (9,6).
		/// </summary>
		static Vector2 GetRealCoordinates(int region, int x, int y, int border)
		{
			Vector2 result = new Vector2(x, y);
			border--;
			switch (region)
			{
				case 0: result = new Vector2(x, y); break;
				case 1: result = new Vector2(border - y, x); break;
				case 2: result = new Vector2(border - x, border - y); break;
				case 3: result = new Vector2(y, border - x); break;
				case 4: result = new Vector2(border - x, y); break;
				case 5: result = new Vector2(x, border - y); break;
				case 6: result = new Vector2(y, x); break;
				case 7: result = new Vector2(border - y, border - x); break;
			}
			return result;
		}
		internal static int StringToInt(string str)
		{
			// Null or empty gives 0; other non-numeric text throws.
			if (string.IsNullOrEmpty(str)) return 0;
			return int.Parse(str);
		}
	}
}
