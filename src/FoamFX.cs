/*
 * Moves and turns a foam effect so it rides the growing edge of a SpriteMask inside a duct piece.
 * OnInitialize caches the Animator and hides the object. StartFX shows it, records the flow type
 * and owner, gives it a start pose at one side of the owner's BoxCollider2D, and stores the mask.
 * While active, Update repositions it every frame from the mask's position and scale; StopFX hides
 * it, which also stops Update.
 */
using UnityEngine;

public class FoamFX : MonoBehaviour {

	/// <summary>
	/// Twelve flow kinds; StartFX uses them for the start pose and Update for how the mask's scale
	/// maps to an offset and an angle.
	/// </summary>
	public enum eFlowType
	{
		eLR,
		eRL,
		eUD,
		eDU,
		UR,
		RU,
		eDR,
		eRD,
		eLU,
		eUL,
		eLD,
		eDL,
	};

	Animator m_animator;
	SpriteMask m_targetObject;
	/// <summary>
	/// Width of the owner's BoxCollider2D, used as the length unit for every offset.
	/// </summary>
	float      m_fObjectSize;
	eFlowType  m_eFlowType;
	public GameDuct m_owner;

	// Use this for initialization
	public void OnInitialize () {
		m_animator = GetComponent<Animator> ();

		gameObject.SetActive (false);
	}

	public void StartFX(eFlowType type, SpriteMask mask, GameDuct parent)
	{
		gameObject.SetActive (true);
		m_eFlowType = type;
		m_owner = parent;

		Vector3 fxPos = parent.transform.position;
		m_fObjectSize = parent.GetComponent<BoxCollider2D> ().size.x;
		// Starts at the owner's left edge: with size 1 at x = 0 this gives x = -0.5. Flow types
		// with no case below, such as eLR, stay there with no rotation.
		fxPos.x-= m_fObjectSize * 0.5f;


		// Clears any rotation left from an earlier run before the per-type angle is applied.
		transform.eulerAngles = Vector3.zero;

		switch(m_eFlowType)
		{
		// With size 1 and the owner at the origin: eRL moves to the right edge x = 0.5; eUD turns
		// -90 degrees and sits at the top centre (0, 0.5); eDU and eDL sit at the bottom centre
		// (0, -0.5).
		case eFlowType.eRL:
		case eFlowType.RU:
			fxPos.x += m_fObjectSize;
			break;
		case eFlowType.eUD:
		case eFlowType.UR:
			transform.eulerAngles = new Vector3(0,0,-90);
			fxPos.x += (m_fObjectSize * 0.5f);
			fxPos.y += (m_fObjectSize * 0.5f);
			break;
		case eFlowType.eDL:
		case eFlowType.eDU:
			transform.eulerAngles = new Vector3(0,0,-90);
			fxPos.x += (m_fObjectSize * 0.5f);
			fxPos.y -= (m_fObjectSize * 0.5f);
			break;
		case eFlowType.eDR:
			transform.eulerAngles = new Vector3(0,0,90);
			fxPos.x += (m_fObjectSize * 0.5f);
			fxPos.y -= (m_fObjectSize * 0.5f);
			break;
		case eFlowType.eRD:
			fxPos.x += m_fObjectSize;
			break;
		case eFlowType.eUL:
			transform.eulerAngles = new Vector3(0,0,90);
			fxPos.x += (m_fObjectSize * 0.5f);
			fxPos.y += (m_fObjectSize * 0.5f);
			break;
		}


		transform.position = fxPos;

		m_targetObject = mask;
	}

	public void StopFX()
	{
		gameObject.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
		// Needs the mask stored by StartFX; a null m_targetObject throws here.
		Vector3 targetObjectPos = m_targetObject.transform.position;


		switch(m_eFlowType)
		{
		// Straight flows put the effect half the mask's scaled length past its centre: size 1,
		// mask at x = 0 with x scale 0.6 gives x = 0.3 for eLR.
		case eFlowType.eLR:
			targetObjectPos.x += m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			break;
		case eFlowType.eRL:
			targetObjectPos.x -= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			break;
		case eFlowType.eDU:
			targetObjectPos.y+= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			break;
		case eFlowType.eUD:
			targetObjectPos.y-= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			break;
		case eFlowType.UR:
			// Corner flows turn across scale 0.29 to 0.55 on one axis and keep the last angle
			// outside that band; for UR, x scale 0.29 gives -90 degrees, 0.42 gives -45 and 0.55
			// gives 0.
			if(m_targetObject.transform.localScale.x>=0.29f)
			{
				if(m_targetObject.transform.localScale.x<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,-90.0f*(1.0f-((m_targetObject.transform.localScale.x-0.29f)/0.26f)));
				
				}
			}
			// When the y scale is exactly 0.44 only the straight offset along y is used; any other
			// y scale moves the effect on both axes, the y shift shrinking as the x scale grows.
			if(m_targetObject.transform.localScale.y!=0.44f)
			{
				targetObjectPos.y -= m_fObjectSize * (1.0f-m_targetObject.transform.localScale.x) * 0.5f;
				targetObjectPos.x += m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			else
			{
				targetObjectPos.y -= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			break;
		case eFlowType.RU:
			if(m_targetObject.transform.localScale.y>=0.29f)
			{
				if(m_targetObject.transform.localScale.y<=0.55f)
				{
					// RU runs the angle the other way from UR: 0 degrees at y scale 0.29, -90 at
					// 0.55.
					transform.eulerAngles = new Vector3(0,0,-90*((m_targetObject.transform.localScale.y-0.29f)/0.26f));
				}
			}
			if(m_targetObject.transform.localScale.x!=0.44f)
			{
				targetObjectPos.x -= m_fObjectSize * (1.0f-m_targetObject.transform.localScale.y) * 0.5f;
				targetObjectPos.y += m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			else
			{
				targetObjectPos.x -= m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			break;
		case eFlowType.eUL:
			if(m_targetObject.transform.localScale.y>=0.29f)
			{
				if(m_targetObject.transform.localScale.y<=0.55f)
				{
					// Same pattern on the y scale with positive angles: 90 degrees at 0.29 down to
					// 0 at 0.55.
					transform.eulerAngles = new Vector3(0,0,90*(1.0f-((m_targetObject.transform.localScale.y-0.29f)/0.26f)));
				}
			}
			if(m_targetObject.transform.localScale.x!=0.44f)
			{
				targetObjectPos.y -= m_fObjectSize * (1.0f-m_targetObject.transform.localScale.y) * 0.5f;
				targetObjectPos.x -= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			else
			{
				targetObjectPos.y -= m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			break;
		case eFlowType.eLU:
			if(m_targetObject.transform.localScale.x>=0.29f)
			{
				if(m_targetObject.transform.localScale.x<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,90*((m_targetObject.transform.localScale.x-0.29f)/0.26f));
				}
			}
			if(m_targetObject.transform.localScale.y!=0.44f)
			{
				targetObjectPos.y += m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
				targetObjectPos.x += m_fObjectSize * (1.0f-m_targetObject.transform.localScale.x) * 0.5f;
			}
			else
			{
				targetObjectPos.x += m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			break;
		case eFlowType.eRD:
			if(m_targetObject.transform.localScale.x>=0.29f)
			{
				if(m_targetObject.transform.localScale.x<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,90*((m_targetObject.transform.localScale.x-0.29f)/0.26f));
				}
			}
			if(m_targetObject.transform.localScale.y!=0.44f)
			{
				targetObjectPos.y -= m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
				targetObjectPos.x -= m_fObjectSize * (1.0f-m_targetObject.transform.localScale.x) * 0.5f;
			}
			else
			{
				targetObjectPos.x -= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			break;
		case eFlowType.eDR:
			if(m_targetObject.transform.localScale.y>=0.29f)
			{
				if(m_targetObject.transform.localScale.y<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,90*(1.0f-((m_targetObject.transform.localScale.y-0.29f)/0.26f)));
				}
			}
			if(m_targetObject.transform.localScale.x!=0.44f)
			{
				targetObjectPos.y += m_fObjectSize * (1.0f-m_targetObject.transform.localScale.y) * 0.5f;
				targetObjectPos.x += m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			else
			{
				targetObjectPos.y += m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			break;
		case eFlowType.eLD:
			if(m_targetObject.transform.localScale.y>=0.29f)
			{
				if(m_targetObject.transform.localScale.y<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,-90*((m_targetObject.transform.localScale.y-0.29f)/0.26f));
				}
			}
			if(m_targetObject.transform.localScale.x!=0.44f)
			{
				targetObjectPos.x += m_fObjectSize * (1.0f-m_targetObject.transform.localScale.y) * 0.5f;
				targetObjectPos.y -= m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			else
			{
				targetObjectPos.x += m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			break;
		case eFlowType.eDL:
			if(m_targetObject.transform.localScale.x>=0.29f)
			{
				if(m_targetObject.transform.localScale.x<=0.55f)
				{
					transform.eulerAngles = new Vector3(0,0,-90*(1.0f-((m_targetObject.transform.localScale.x-0.29f)/0.26f)));
				}
			}
			if(m_targetObject.transform.localScale.y!=0.44f)
			{
				targetObjectPos.y += m_fObjectSize * (1.0f-m_targetObject.transform.localScale.x) * 0.5f;
				targetObjectPos.x -= m_fObjectSize * m_targetObject.transform.localScale.y * 0.5f;
			}
			else
			{
				targetObjectPos.y += m_fObjectSize * m_targetObject.transform.localScale.x * 0.5f;
			}
			break;
		}

		// Only the position is set here; the rotation stays as StartFX or the corner cases above
		// left it.
		transform.position = targetObjectPos;
	}
}
