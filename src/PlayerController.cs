using UnityEngine;
using System.Collections.Generic;

public enum UserActions {
	Step,
	Turn
}

// A new UserAction is a step forward; a turn's rotation is +1 (right) or -1 (left)
public class UserAction {
	public UserActions action;
	public int rotation;
}

// Carries out the party's actions on its GridTransform, one a frame
public class PlayerController : MonoBehaviour {
	private Queue<UserAction> m_actions = new Queue<UserAction>();
	private GridTransform m_transform;
	private BlockGridManager m_grid;

	private void Start() {
		m_transform = GetComponent<GridTransform>();
		m_grid = Dungeon.Instance.GetComponent<BlockGridManager>();
		m_grid.Visit(m_transform.Position);
	}

	public void SetActions(List<UserAction> actions) {
		m_actions = new Queue<UserAction>(actions);
	}

	private void Update() {
		if (GameUI.KeyPressed(KeyCommand.Map)) {
			GetComponent<MapUI>().enabled = true;
		}

		if (m_actions.Count == 0) {
			return;
		}

		UserAction a = m_actions.Dequeue();
		if (a.action == UserActions.Turn) {
			m_transform.Direction = (GridDirection)(((int)m_transform.Direction + a.rotation + 4) % 4);
		} else {
			m_transform.Position += GridTransform.DirectionToPoint(m_transform.Direction);
			m_grid.Visit(m_transform.Position);
		}
	}
}
