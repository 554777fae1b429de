/*
 * Holds a board piece's kind, read back as a byte, and a settable numeric ID.
 */
using UnityEngine;

public class GamePlayObject : MonoBehaviour
{
	public ObjectType _eType;
	public byte ObjectType
	{
		get
		{
			return (byte)_eType;
		}
	}

	int miObjectID;
	public int ObjectID
	{
		get
		{
			return miObjectID;
		}
		set
		{
			miObjectID=value;
		}
	}
	
}
