/*
 * Tracks a sliding panel's state and raises OnPanelOpen or OnPanelClosed when SetState enters Open
 * or Closed. Hide moves an opening or open panel to Closing and plays closeSound if one is set.
 * Entering Closed resets slow motion to 1 with the PAUSED reason and clears OpenedByPlayer. Every
 * real state change refreshes GuiBuyTurret's buttons.
 */
using UnityEngine;

public class ManualSlidePanel : MonoBehaviour
{
	public float 		MoveFactor = 0.1f;
	public Vector3		HiddenPosition;
	public Vector3		OpenPosition;
	public UIButton		ControlKnob;
	public AudioClip    openSound;
	public AudioClip    closeSound;
	public delegate void OnEvent();
	public event OnEvent OnPanelOpen;
	public event OnEvent OnPanelClosed;
	private enum EState {Closed, Opening, Open, Closing, Manual};
	private EState 		m_State;
	public bool     OpenedByPlayer;
	
	private float m_StartDragPoint;
	private Plane m_Plane;
	private Vector3 start_pos;
	
	private Camera m_GuiCamera;
	
	void Awake()
	{
		// A horizontal plane through the panel's starting position, which GetPlanePos projects
		// onto.
		m_Plane = new Plane(new Vector3(0, 1, 0), transform.position);
		
		m_GuiCamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<Camera>();
	}
	
	public bool IsManualOpened()
	{
		// The Manual state counts as open only when the player opened the panel.
		return OpenedByPlayer && (m_State == EState.Open || m_State == EState.Opening || m_State == EState.Manual);
	}

	public bool IsOpening()
	{
		return m_State == EState.Open || m_State == EState.Opening;
	}
	
	public void Hide()
	{
		if (IsOpening())
		{
            if (closeSound != null)
            {
                AudioManager.PlayClipAtPoint(closeSound, transform.position);
            }

            SetState(EState.Closing);
		}
	}
	
	public void Reveal()
	{
	}
	
	private void SetState(EState state)
	{
		// Repeated states are ignored, so the events and the button refresh fire once per
		// transition.
		if(m_State == state)
		{
			return;
		}
		m_State = state;

        if (state == EState.Open && OnPanelOpen != null)
        {
            OnPanelOpen();
        }
        else if (state == EState.Closed && OnPanelClosed != null)
        {
            OnPanelClosed();
        }

        if (state == EState.Closed)
        {
            GuiTimeControlInterface.InterfaceInstance.SetSlomo(1f, GuiTimeControlInterface.ESlomoReason.PAUSED);
            OpenedByPlayer = false;
        }

        GuiBuyTurret.Instance.UpdateButtons(false);
	}
	
	void Update()
	{
	}

	void OnInput(POINTER_INFO ptr)
	{
	}
	
	Vector3 GetPlanePos(Vector3 pos)
	{
		// Casts from the GUI camera; the Raycast result is ignored and the point is taken at the
		// reported distance.
		Ray worldRay = m_GuiCamera.ScreenPointToRay(pos);
		float distance;
		m_Plane.Raycast(worldRay, out distance);
		
		return worldRay.GetPoint(distance);
	}
	
	void OnKnobInput(ref POINTER_INFO ptr)
	{

	}
}
