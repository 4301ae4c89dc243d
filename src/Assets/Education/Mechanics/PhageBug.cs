/*
 * Tags a travelling bug with its type and its source and target shrooms.
 */
using UnityEngine;

public class PhageBug : MonoBehaviour
{
	public int type;
	public PhageShroom from,to;
}
