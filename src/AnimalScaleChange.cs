/*
 * Animates this object's uniform scale on request. ChangeReq sends it from its starting x scale up
 * to scaleMax over changeSec, holds it there for waitSec, then returns it at the same speed. A
 * request during the hold restarts the wait.
 */
using UnityEngine;

public class AnimalScaleChange : MonoBehaviour {
	
	private enum eState {
		S,
		E,
		StoE,
		EtoS,
	}
	eState				m_State;
	
	private float		m_Scale_S;
	
	public float		scaleMax		= 1;
	public float		changeSec		= 1;
	public float		waitSec			= 3;
	
	private float		m_ChangeSpd;
	
	private bool		m_ChangeReq;

	private float		m_Scale;
	private float		m_ScaleTgt;
	private float		m_Cnt;
	
	public void ChangeReq() {
		m_ChangeReq	= true;
	}
	
	void Start () {
		m_State	= eState.S;
		m_Scale_S	= transform.localScale.x;
		m_Scale		= m_Scale_S;
		m_ScaleTgt	= scaleMax;
		
		m_ChangeReq	= false;
	}
	
	void Update () {
		switch	( m_State )
		{
			case	eState.S:
				if( m_ChangeReq )
				{
					m_ScaleTgt	= scaleMax;
					// Speed is distance over time, so going from 1 to 3 with changeSec 1 gives 2
					// per second, and the negated speed later makes the shrink last as long.
					m_ChangeSpd	= (m_ScaleTgt-m_Scale)/changeSec;
					m_State		= eState.StoE;
				}
				break;
			case	eState.StoE:
				m_Scale	+= m_ChangeSpd*Time.deltaTime;
				if( m_Scale > m_ScaleTgt )
				{
					m_Scale		= m_ScaleTgt;
					m_Cnt		= waitSec;
					m_State		= eState.E;
				}
				transform.localScale	= new Vector3( m_Scale, m_Scale, m_Scale );
				break;
				
			case	eState.EtoS:
				m_Scale	+= m_ChangeSpd*Time.deltaTime;
				if( m_Scale < m_ScaleTgt )
				{
					m_ChangeReq	= false;
					m_Scale		= m_ScaleTgt;
					m_State		= eState.S;
				}
				transform.localScale	= new Vector3( m_Scale, m_Scale, m_Scale );
				break;
				
			case	eState.E:
				//離したら初期化
				if( m_ChangeReq ) {
					m_Cnt		= waitSec;
					m_ChangeReq	= false;
				}
				
				//変更後のみ
				if( m_ScaleTgt > m_Scale_S )
				{
					m_Cnt		-= Time.deltaTime;
					if( m_Cnt < 0 )
					{
						m_ScaleTgt	= m_Scale_S;
						m_ChangeSpd	= -m_ChangeSpd;
						m_State		= eState.EtoS;
					}
				}
				break;

		}
	}
}
