/*
 * Every createTurn seconds (2.5), picks a point along the object's horizontal side axis, up to
 * createLenSide (20) units from its position, with a random height. The height is 0 for two thirds
 * of the picks; otherwise it is the roll times 1.8, between 3.6 and 5.4.
 */
using UnityEngine;

public class AnimalCreater : MonoBehaviour {

    Transform m_Trans;
    Vector3 m_SideVec;
    float m_CntCreate;
    float createTurn = 2.5f;
    float createLenSide = 20.0f;

	// Use this for initialization
	void Awake () {
        this.m_Trans = transform;
        Vector3 forwardVec = m_Trans.forward;
        m_SideVec.x = -forwardVec.z;
        m_SideVec.z = forwardVec.x;

        m_CntCreate = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (m_CntCreate <= 0.0f)
        {
            Vector3 position = base.transform.position;

            float rnd_h = Random.value * 3.0f;
            float rnd = Random.value * createLenSide;
            position += m_SideVec * rnd;
            if (rnd_h > 2.0f)
            {
                position.y = rnd_h * 1.8f;
            }
            else
            {
                position.y = 0.0f;
            }
            m_CntCreate = createTurn;
        }
        else
        {
            m_CntCreate -= Time.deltaTime;
        }
	}
}
