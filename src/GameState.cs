/*
 * Static game settings. category starts as the first listed category, or ANIMALS if no
 * CategoryContorller exists when the class is first used.
 */
using UnityEngine;

public class GameState {

    public static string category = CategoryContorller.instance == null ? "ANIMALS" : CategoryContorller.instance.catagoryList.ToArray()[0].name;
    public static int difficulty = 0;
    internal static int level;
    public static int gameMode = 0;
	
	
}
