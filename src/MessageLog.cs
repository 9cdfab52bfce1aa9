using UnityEngine;
using System.Collections.Generic;

public class LogMessage {
	public float Time;
	public string Text;
	public Color Color;
}

/// <summary>
/// Singleton on-screen log: timed messages that fade from the top, plus a separate status block.
/// </summary>
public class MessageLog : MonoBehaviour {
	// Reference to ourselves in order to prevent multiple instances of a MessageLog
	public static MessageLog Instance;
	
	public int DrawOrder;
	
	// How long to display a log message before removing it
	public float Lifetime;
	
	// Last time that we added a message
	private float m_lastMsgTime;

	// How long a message should be visible before fading out	
	public float FadeStart;
	
	// The list of all messages
	private List<LogMessage> m_messages = new List<LogMessage>();
	
	// The position to start from (y is typically 0)
	public Vector2 Position;
	
	// How high each line should be
	public float LineHeight;
	
	// The spacing between each line
	public float LineSpacing;
	
	private List<LogMessage> m_statusMessages;

	public event System.Action<LogMessage> OnNewMessage;
	
	public static void AddMessage(string text) {
		AddMessage(text, Color.white);
	}
	
	public static void AddMessage(string text, Color color) {
		// Only AddMessage tolerates a missing instance; the SetStatus, ClearStatus and
		// ClearMessages calls dereference Instance directly.
		if (!Instance) {
			return;	
		}
			
		Instance.AddNewMessage(text, color);
	}
	
	public static void SetStatus(string status) {
		List<string> l = new List<string>();
		l.Add(status);
		
		Instance.SetStatusText(l, Color.white);
	}
	
	public static void SetStatus(List<string> status) {
		Instance.SetStatusText(status, Color.white);
	}
	
	public static void SetStatus(string status, Color color) {
		List<string> l = new List<string>();
		l.Add(status);
		
		Instance.SetStatusText(l, color);
	}
	
	public static void ClearStatus() {
		Instance.ClearStatusText();
	}
	
	public static void ClearMessages() {
		Instance.m_messages.Clear();
	}
	
	public void AddNewMessage(string text, Color color) {
		// The timer restarts only on an empty log, so it always times the oldest message.
		if (m_messages.Count == 0) {
			m_lastMsgTime = Time.time;
		}
		
		
		LogMessage m = new LogMessage();
		m.Time = Time.time;
		m.Text = GameUI.FormatColor(text, color);
		m.Color = color;
		
		m_messages.Add(m);
		
		if (OnNewMessage != null) {
			OnNewMessage(m);
		}
	}
	
	public void SetStatusText(List<string> msg, Color color) {
		// Each call replaces the whole status block rather than appending to it.
		m_statusMessages = new List<LogMessage>();
		
		foreach (string s in msg) {
			LogMessage m = new LogMessage();
			m.Text = s;
			m.Color = color;
			m.Time = Time.time;
			
			m_statusMessages.Add(m);
		}
	}
	
	public void ClearStatusText() {
		m_statusMessages = null;
	}
	
	/// <summary>
	/// A later instance destroys its own object; the first one stays registered.
	/// </summary>
	private void Awake() {
		if (null != Instance) {
			Destroy(gameObject);
			return;
		}
		
		m_messages = new List<LogMessage>();
		Instance = this;
	}
	
	private float GetLifetime() {
		// The backlog shortens lifetime: Lifetime 6 with 5 messages gives 6 / (1 + 3*0.3) ≈ 3.16
		// s; one or two messages get the full value.
		return Lifetime / (1 + Mathf.Max (0, m_messages.Count - 2) * 0.3f);
	}
	
	private float GetFadeStart() {
		return GetLifetime() * 0.5f;
	}
	
	private void Update() {
		// At most one message expires per frame, and the next one's timer starts then.
		if (m_messages.Count > 0 && (Time.time - m_lastMsgTime) >= GetLifetime()) {
			m_messages.RemoveAt(0);
			m_lastMsgTime = Time.time;
		}
	}
	
	private void OnGUI() {
		GameUI.Setup();
		
		GUI.depth = DrawOrder;
		
		// Calculate the messages we would like to see
		Vector2 pos = Position;
		
		for (int i = 0; i < m_messages.Count; i++) {
			LogMessage m = m_messages[i];
			float alpha = 1;
			
			float height = LineSpacing;
			if (i == 0) {
				// Only the oldest line fades, and its height shrinks with alpha so the lines below
				// slide up smoothly.
				alpha = 1f - Mathf.Clamp01 ((Time.time - m_lastMsgTime - GetFadeStart()) / (GetLifetime() - GetFadeStart()));
				height *= alpha;
			}
			
			pos.y += height;
			
			
			GUI.color = new Color(1,1,1,alpha);
			GameUI.Label (new Rect(pos.x, pos.y, GameUI.Width, LineHeight), m.Text);
		}
		
		GUI.color = Color.white;
		
		if (m_statusMessages != null) {
			// Status messages need to be above any affect UIs, which is all at the 120 area
			float statusHeight = 120;
			
			// If we are in combat, then we should shift it up to account for the combat menu
			if (Game.CurrentMode == GameMode.Adventure && TurnManager.Instance.Mode == TurnManager.TurnModes.Battle) {
				// In battle the block sits above the bottom quarter and grows upward with its line
				// count.
				statusHeight = GameUI.Height - GameUI.Height / 4 - LineSpacing * m_statusMessages.Count;
			}
			
			foreach (LogMessage m in m_statusMessages) {
				GameUI.CenteredLabel(GameUI.HalfWidth, statusHeight, m.Text);
				statusHeight += LineSpacing;
			}
		}
	}
}
