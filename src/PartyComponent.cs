/*
 * Models a party as a list of creatures with hit points and skills; LivingMembers filters on each
 * enumeration, so it follows later changes in hit points.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Skill : Object {
	public string Name;
}

public class Creature {
	public int HitPoints;
	public List<Skill> Skills = new List<Skill>();
}

public class Party {
	public List<Creature> Members = new List<Creature>();

	public IEnumerable<Creature> LivingMembers {
		get {
			return Members.Where(c => c.HitPoints > 0);
		}
	}
}

public class PartyComponent : MonoBehaviour {
	public Party Party = new Party();
}
