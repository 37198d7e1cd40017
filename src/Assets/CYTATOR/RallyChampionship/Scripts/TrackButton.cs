/*
 * Shows the saved star count on a track button and exposes the saved stars and time to the rally
 * menu. Awake finds the stats by an absolute scene path built from the button's GameObject name,
 * so each button must be named after its entry under StatsTracks. The icons are redrawn only when
 * the stars stat raises its changed event, and values outside 1 to 3 light none.
 */
using UnityEngine;

public class TrackButton : MonoBehaviour {
    public string mLabel = "Track Label Track Label";

    public int stars {
        get {
            return mStarsStat.value;
        }
    }

    public float time {
        get {
            return mTimeStat.value;
        }
    }

    private NoStatInt mStarsStat;
    private NoStatFloat mTimeStat;

    private GameObject[] mStarOns;

    private void Awake() {
        mStarOns = new GameObject[3];
        mStarOns[0] = transform.FindChild("Info/StarOn0").gameObject;
        mStarOns[1] = transform.FindChild("Info/StarOn1").gameObject;
        mStarOns[2] = transform.FindChild("Info/StarOn2").gameObject;

        mStarsStat = transform.Find("/StatsTracks/" + name + "/Stars").GetComponent<NoStatInt>();
        mTimeStat = transform.Find("/StatsTracks/" + name + "/Time").GetComponent<NoStatFloat>();
        mStarsStat.HandleStatChanged += OnStarsChanged;
    }

    private void OnStarsChanged(int inInt) {
        mStarOns[0].SetActive(false);
        mStarOns[1].SetActive(false);
        mStarOns[2].SetActive(false);

        switch (inInt) {
            case 1:
                mStarOns[0].SetActive(true);
                break;
            case 2:
                mStarOns[0].SetActive(true);
                mStarOns[1].SetActive(true);
                break;
            case 3:
                mStarOns[0].SetActive(true);
                mStarOns[1].SetActive(true);
                mStarOns[2].SetActive(true);
                break;
        }
    }

}
