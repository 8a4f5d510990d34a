/*
 * Slides HeroGo along its forward axis for half a second after each click on UI. The click handler
 * sets a countdown, and Update moves the object 10 units per second, backward unless IsForward is
 * set, until the countdown runs out.
 */
using UnityEngine;

public class TestHeroRoll : MonoBehaviour
{
    public GameObject UI;
    public HeroAnimation HA;
    public GameObject HeroGo;
    private float timeSum;
    public bool IsForward;


    public TestHeroRoll()
    {
    }

    // Use this for initialization
		void Start ()
		{
				UI.UIEventListener().onClick = delegate(GameObject e) {
						// A click during a roll restarts the full 0.5 s instead of adding to what
						// is left.
						timeSum = 0.5f;
				};
		}

		void Update ()
		{
		    if (timeSum > 0) {
            if (!IsForward)
            {
                HeroGo.transform.position += HeroGo.transform.forward * -1 * Time.deltaTime * 10;
            }
            else
            {
                HeroGo.transform.position += HeroGo.transform.forward * 1 * Time.deltaTime * 10;
            }
		         
                // Counting down by frame time makes each roll about 0.5 s long, about 5 units of
                // travel.
                timeSum -= Time.deltaTime;
		    }
		}
}
