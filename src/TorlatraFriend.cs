/*
 * Public fields pid, name, gender and level, extending Torlatra.Result.
 */
using UnityEngine;

public class TorlatraFriend : Torlatra.Result {
	public string pid;
	public string name;
	public string gender;
	public int level;
}
