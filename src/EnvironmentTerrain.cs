/*
 * Names the terrain kinds, with None first as the default value.
 */
using UnityEngine;

public enum EnvironmentTerrain {
	None,
	Medow,
	Water,
	Desert,
	Tunnel
}
