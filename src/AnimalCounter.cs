using UnityEngine;

public class AnimalCounter : MonoBehaviour {

    AnimalFactory m_Factory;

	// Use this for initialization
	void Start () {
        // Looked up once, so a factory created later is never picked up.
        m_Factory = FindObjectOfType(typeof(AnimalFactory)) as AnimalFactory;
    }
	
	// Update is called once per frame
	void Update () {
        if (m_Factory == null)
            return;

        if (GetComponent<GUIText>() == null)
            return;

        // Shows the factory's current count every frame.
        int num = m_Factory.GetCreateNum();
        GetComponent<GUIText>().text = num.ToString();
	}
}
