/*
 * Pairs a length and a value as two public integer fields.
 */
using UnityEngine;

class BitString
{
	public int len;
	public int val;
}
