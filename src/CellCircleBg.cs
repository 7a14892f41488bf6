/*
 * Holds references to a cell's letter Text and its background object, for other scripts to set.
 */
using UnityEngine;
using UnityEngine.UI;


public class CellCircleBg : MonoBehaviour {
    public Text letterText;
    public GameObject bg;
}
