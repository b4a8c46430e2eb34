/*
 * Keeps one persistent UI host that swaps full-screen container prefabs behind a closing and
 * opening wall animation. launchContainer loads a prefab by name, stretches it over MainCanvas but
 * parks it off-screen, and stacks the wall and loading overlay above it. Once the wall has closed,
 * SwitchScene moves the new container into view, destroys the old one, and reopens the wall two
 * frames later. _isSwitching blocks overlapping launches between those points. Get caches the
 * first SceneLoader found, and Awake keeps its GameObject alive across scene loads.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
	private static SceneLoader _instance;
	public Canvas MainCanvas;
	public LoadingWheel_Behaviour LoadingOverlay;
	public WallAnimation_Behaviour WallAnimation;
    public Container_Behaviour currentContainer;
    public Container_Behaviour nextContainer;
	private bool _isSwitching = false;


	// Use this for initialization
	void Start ()
    {
		//call get so the instance of the SceneLoader is generated and kept for all other scenes
		Get ();

        // A container assigned before play gets the same appear callback that SwitchScene gives to
        // later ones.
        if (currentContainer != null)
        {
            currentContainer.ContainerDidAppear();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}



	public static SceneLoader Get()
	{
		if(_instance == null)
		{
			// The lookup runs only while the cache compares equal to null, which in Unity also
			// holds after the cached object is destroyed.
			_instance = GameObject.FindObjectOfType(typeof(SceneLoader)) as SceneLoader;
		}
        
		return _instance;

	}





	public void launchContainer(string container)
	{
        // A launch while a switch is still under way is ignored, so no container is orphaned.
        if (_isSwitching) return;
        _isSwitching = true;

        // The name is wrapped into a resource path, so "Menu" loads
        // "Prefabs/Containers/MenuContainer".
        GameObject newContainer = Instantiate(Resources.Load("Prefabs/Containers/" + container + "Container") as GameObject);

        newContainer.transform.SetParent(MainCanvas.transform);
        newContainer.GetComponent<RectTransform>().localScale = Vector3.one;
        newContainer.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        newContainer.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        newContainer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        newContainer.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        newContainer.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        // Parked 5000 units away on every axis until SwitchScene moves it to the origin.
        newContainer.GetComponent<RectTransform>().localPosition = Vector3.one * 5000;
        newContainer.transform.SetAsLastSibling();
        // Sibling order sets draw order: the container, then the wall above it, then the overlay
        // on top.
        this.WallAnimation.transform.SetAsLastSibling();
        this.LoadingOverlay.transform.SetAsLastSibling();

        this.nextContainer = newContainer.GetComponent<Container_Behaviour>();

        this.WallAnimation.WallClose(delegate ()
        {
            StartCoroutine(SwitchScene());
        });

    }



    IEnumerator SwitchScene()
    {
        this.nextContainer.GetComponent<RectTransform>().localPosition = (Vector3.zero);

        Destroy(this.currentContainer.gameObject);

        this.currentContainer = nextContainer;
        this.currentContainer.ContainerDidAppear();

        // The wall opens only after two frames have ended, so the new container has been drawn
        // behind it first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        this.WallAnimation.WallOpen(null);

        this.nextContainer = null;
        _isSwitching = false;

    }





    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
    }



	
}
