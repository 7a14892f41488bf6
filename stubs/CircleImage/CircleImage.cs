// Stand-in for the CircleImage UI component: an Image (nothing is drawn, so no circular mask either).
public class CircleImage : UnityEngine.UI.Image
{
}
