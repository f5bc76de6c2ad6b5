/*
 * Names the five kinds of value a JSON node can hold.
 */
using UnityEngine;
using System;

public enum Ferr_JSONType
{
	String,
	Number,
	Object,
	Array,
	Bool
}
