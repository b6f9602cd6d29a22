/*
 * Three states a level can be in: idle, playing and level end.
 */
using UnityEngine;

public enum GameMode
{
	idle,
	playing,
	levelEnd
}
