/*
 * Runs a tap-to-clear board: mObjectMatrix holds the piece in each [row, column] cell, and cell
 * (c, r) is centred at world (c + 0.5, r + 0.5). A tap flood-fills same-type neighbours; a first
 * tap on a group of two or more highlights it, and a repeat tap destroys and scores it. Update
 * then drops pieces down their columns, slides columns right over empty ones, and rebuilds both
 * matrices from scene positions after each phase. When the pieces settle, the board is checked for
 * any remaining move, and GameManager declares the result if none is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour
{
	public enum MotionType
	{
		MoveTowards,
		Lerp
	}

	/// <summary>
	/// MoveTowards moves pieces at a fixed speed each frame; Lerp closes a fraction of the
	/// remaining gap and snaps the piece once it is close enough.
	/// </summary>
	public MotionType _eType;
	public byte NumberOfRows
	{
		get
		{
			return _iNumberOfRow;
		}
	}
	public byte NumberOfColoumn
	{
		get
		{
			return _iNumberOfColoumn;
		}
	}

	public PlayAudio _scrPlayAudio;
	/// <summary>
	/// False from the moment ArrangeObjectsVertical starts settling until the horizontal phase
	/// ends; SetDefaultParameters sets it back to true.
	/// </summary>
	public bool IsObjectSettled
	{
		get
		{
			return mbIsObjectSettled;
		}
		set
		{
			mbIsObjectSettled = value;
		}
	}

	void Start ()
	{
		// All background tiles are parented under this one new object, so DisableTiles and
		// EnableTiles can hide or show them together.
		moTileBGParent = new GameObject ();
		moTileBGParent.name = "TileBGParent";
		mGameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();

		mlMatchingObjects = new List<GameObject> ();
		mlMatchingObjectID = new List<int> ();
		mlPrevMatchingObjectID=new List<int>(); 

		// Both matrices are indexed [row, column], that is [y, x], and sized from the byte fields,
		// so a board has at most 255 rows and 255 columns.
		mObjectMatrix = new GameObject[_iNumberOfRow, _iNumberOfColoumn];

		mbTileMatrix = new bool[_iNumberOfRow, _iNumberOfColoumn];
		// One entry per column; CalculateHorizontalShift fills it before every horizontal phase.
		marrHorizontalShift = new byte[_iNumberOfColoumn];
		miObjectCount = 0;
		mbIsObjectSettled = true;
		GameObject objBG = null;
		for (byte j = 0; j < _iNumberOfRow; j++) {
						for (byte i = 0; i < _iNumberOfColoumn; i++) {
								// The tile at column i, row j sits at (i + 0.5, j + 0.5), the same
								// centre pieces settle on, so a byte cast of a piece's position
								// recovers its cell.
								objBG = (GameObject)Instantiate (_oTileObject, new Vector3 (i + 0.5f, j + 0.5f, 0.5f), Quaternion.identity);
								objBG.name = _oTileObject.name;
								objBG.transform.parent = moTileBGParent.transform;
				
								mbTileMatrix [j, i] = false;
								mObjectMatrix [j, i] = null;
						}
				}
	}

	GameManager mGameManager;
	public GameObject _oTileObject, _oGamePlayBG;
	GameObject moTileBGParent;
	GameObject[,] mObjectMatrix;
	public byte _iNumberOfRow, _iNumberOfColoumn;
	public byte _iObjectVerticalSpeed, _iObjectHorizontalSpeed;
	/// <summary>
	/// iTypeTouched carries the tapped piece's type into SearchPattern and DestroyMatchingObjects;
	/// iTypeTemp carries the type IsMatchExist compares against while CheckMatchPossibleOrNot
	/// scans.
	/// </summary>
	byte  iTypeTouched,iTypeTemp;
	/// <summary>
	/// Set by CalculateObjectCount; each settle phase ends only when this many pieces reach their
	/// targets in the same frame.
	/// </summary>
	byte miObjectCount;
	byte [] marrHorizontalShift;
	
	bool[,]	mbTileMatrix;

	/// <summary>
	/// At most one settle phase runs at a time: the vertical phase hands over to the horizontal
	/// one, which ends by setting mbIsObjectSettled.
	/// </summary>
	bool mbSettleObjectsVertical;
	bool mbSettleObjectsHorizontal;
	bool mbIsObjectSettled;

	/// <summary>
	/// The first two lists hold the group found by the current tap and are emptied when it ends;
	/// mlPrevMatchingObjectID keeps the previous tap's IDs so a repeat tap can be recognised.
	/// </summary>
	List<GameObject> mlMatchingObjects;
	List<int> mlMatchingObjectID;
	List<int> mlPrevMatchingObjectID;


	void Update ()
	{
		// Each column is walked from row 0 upward, and each piece found is sent to row
		// verticalVal, the number of pieces below it; pieces in rows 0, 2 and 3 of a column go to
		// rows 0, 1 and 2.
		if (mbSettleObjectsVertical) {
			//Vertical
			int objCount = 0;
			int verticalVal = 0;
			for (byte i = 0; i < _iNumberOfColoumn; i++) {
				for (byte j = 0; j < _iNumberOfRow; j++) {
					if (mObjectMatrix [j, i]) {
						if (_eType == MotionType.MoveTowards) {
							mObjectMatrix [j, i].transform.position = Vector2.MoveTowards (mObjectMatrix [j, i].transform.position, new Vector2 (i + 0.5f, verticalVal + 0.5f), Time.deltaTime * _iObjectVerticalSpeed);
						} else if (_eType == MotionType.Lerp) {
							mObjectMatrix [j, i].transform.position = Vector2.Lerp (mObjectMatrix [j, i].transform.position, new Vector2 (i + 0.5f, verticalVal + 0.5f), Time.deltaTime * _iObjectVerticalSpeed);

							// Lerp never lands exactly on its target, so a piece that is
							// approximately there is snapped onto it; without this the exact
							// comparison below would not succeed.
							if (Mathf.Approximately (mObjectMatrix [j, i].transform.position.y, verticalVal + 0.5f)) {
								mObjectMatrix [j, i].transform.position = new Vector2 (i + 0.5f, verticalVal + 0.5f);
							}
						}
						// objCount restarts every frame, so the phase ends only on a frame where
						// all miObjectCount pieces sit exactly on their targets.
						if (mObjectMatrix [j, i].transform.position.y == verticalVal + 0.5f) {
							objCount++;
							if (objCount == miObjectCount) {
								// Pieces have moved, but the matrices still hold their old cells,
								// so they are rebuilt from scene positions before the column
								// shifts are read from row 0.
								RefreshTileMatrixAndObjectMatrix ();
								mbSettleObjectsVertical = false;
								mbSettleObjectsHorizontal = true;
								CalculateHorizontalShift ();
							}
						}

						verticalVal++;
					}
				}
				verticalVal = 0;
			}
		} else if (mbSettleObjectsHorizontal) {
			//Horizontal
			int objCount = 0;
			// Columns are scanned right to left, and each piece keeps its row while moving to
			// column i plus that column's shift.
			for (int i = _iNumberOfColoumn - 1; i >= 0; i--) {

				for (int j = 0; j < _iNumberOfRow; j++) {
					if (mObjectMatrix [j, i]) {
						if (_eType == MotionType.MoveTowards) {
							mObjectMatrix [j, i].transform.position = Vector2.MoveTowards (mObjectMatrix [j, i].transform.position, new Vector2 (i + 0.5f + marrHorizontalShift [i], j + 0.5f), Time.deltaTime * _iObjectHorizontalSpeed);
						} else if (_eType == MotionType.Lerp) {
							mObjectMatrix [j, i].transform.position = Vector2.Lerp (mObjectMatrix [j, i].transform.position, new Vector2 (i + 0.5f + marrHorizontalShift [i], j + 0.5f), Time.deltaTime * _iObjectHorizontalSpeed);
							if (Mathf.Approximately (mObjectMatrix [j, i].transform.position.x, i + 0.5f + marrHorizontalShift [i])) {
								mObjectMatrix [j, i].transform.position = new Vector2 (i + 0.5f + marrHorizontalShift [i], j + 0.5f);
							}
						}
						if (mObjectMatrix [j, i].transform.position.x == i + 0.5f + marrHorizontalShift [i]) {
							objCount++;
							if (objCount == miObjectCount) {
								// CheckMatchPossibleOrNot reads the matrix through IsMatchExist,
								// so the refresh has to come first.
								RefreshTileMatrixAndObjectMatrix ();
								mbSettleObjectsHorizontal = false;
								mbIsObjectSettled = true;
								CheckMatchPossibleOrNot ();
							}

						}
					}
				}
			}
		}
	}

	public bool GetTileStatus (float pfX, float pfY)
	{
		// Floats are truncated to cell indices: (3.5, 1.5) reads row 1, column 3. The arguments
		// are x then y, but the array is indexed [y, x].
		return mbTileMatrix [(byte)pfY, (byte)pfX];
	}

	public void SetTileStatus (float pfX, float pfY, bool pbStatus, GameObject pobj)
	{
		byte byX = (byte)pfX;
		byte byY = (byte)pfY;
	
		mbTileMatrix [byY, byX] = pbStatus;
		// Both matrices are written together; passing false with null empties the cell.
		mObjectMatrix [byY, byX] = pobj;
	}

	public void ResetTilesStatus ()
	{
		for (byte j = 0; j < _iNumberOfRow; j++) {
			for (byte i = 0; i < _iNumberOfColoumn; i++) {
				mbTileMatrix [j, i] = false;
				mObjectMatrix [j, i] = null;
			}
		}
	}

	public void OnObjectTouchedAtPosition (Vector2 pPos)
	{
		// Precondition: the cell under the truncated position holds a piece, since its
		// GamePlayObject is read directly.
		byte byX = (byte)pPos.x; 
		byte byY = (byte)pPos.y;
		GamePlayObject scrGamePlayObject = mObjectMatrix [byY, byX].GetComponent<GamePlayObject> ();
		iTypeTouched = scrGamePlayObject.ObjectType;
		// A power-up tap returns before the bookkeeping below, so mlPrevMatchingObjectID keeps the
		// IDs from the last ordinary tap.
		if (iTypeTouched == (byte)ObjectType.PowerUp) {
			PowerUpObjectClicked (pPos);
			return;
		}
		
		mlMatchingObjectID.Add (scrGamePlayObject.ObjectID);
		mlMatchingObjects.Add (mObjectMatrix [byY, byX]);
		
		SearchPattern (byY, byX);
		
		// A lone piece is neither highlighted nor destroyed. For two or more pieces, any ID shared
		// with the previous tap means the same group was tapped twice, so it is cleared; otherwise
		// it is only highlighted.
		if (mlMatchingObjects.Count >= 2) {
			bool bAlreadyClicked = false;
			
			foreach (int iObjectID in mlMatchingObjectID) {
				if (mlPrevMatchingObjectID.Contains (iObjectID)) {
					bAlreadyClicked = true;
					break;
				}
			}
			if (bAlreadyClicked) {
				DestroyMatchingObjects ();
			} else {
				HighLightMatchingObjects ();
			}
		}
		
		// The current group's IDs become the previous ones here even after a destroy, which has
		// already run by this point.
		mlPrevMatchingObjectID.Clear ();
		for (int i = 0; i < mlMatchingObjectID.Count; i++) {
			mlPrevMatchingObjectID.Add (mlMatchingObjectID [i]);
		}
		
		mlMatchingObjects.Clear ();
		
		mlMatchingObjectID.Clear ();
	}

	public void CheckMatchPossibleOrNot ()
	{
		// Pieces are found by the "Object" tag, so every board piece must carry it.
		GameObject[] objArray = GameObject.FindGameObjectsWithTag ("Object");
		if (objArray.Length > 1) {
			bool bMatchExist = false;
			foreach (GameObject obj in objArray) {
				
				iTypeTemp = obj.GetComponent<GamePlayObject> ().ObjectType;
				// iTypeTemp is set first because IsMatchExist compares neighbours against it
				// rather than taking a type argument.
				if (IsMatchExist (obj.transform.position)) {
					bMatchExist = true;
					break;
				}
			}
			
			// Any power-up left on the board counts as an available move.
			foreach (GameObject obj in objArray) {
				if (obj.GetComponent<GamePlayObject> ()._eType == ObjectType.PowerUp) {
					bMatchExist = true;
					break;
				}
			}
			
			if (!bMatchExist) {  
				mGameManager.DeclareResult ();
				Debug.Log ("Declaring Result");
			}
		} else {
			// With zero or one piece left, no pair can exist, so the result is declared at once.
			mGameManager.DeclareResult ();
			Debug.Log ("Declaring Result");
		}
	}

	void PowerUpObjectClicked (Vector2 pPos)
	{
		if (DataHandler.GetSoundStatus ()) {
			_scrPlayAudio.PlayPowerupSound ();
		}
		byte iPosX = (byte)pPos.x;
		byte iPosY = (byte)pPos.y;

		// Random.Range with int bounds excludes the upper bound, so the new type is 0 to 4, and
		// every piece replaced by this tap shares it.
		byte type = (byte)Random.Range (0, 5);
		// The power-up itself is replaced, then each existing piece among its eight neighbours,
		// checked left, lower-left, below, lower-right, right, upper-right, above, upper-left.
		// Byte operands promote to int, so iPosX - 1 can reach -1 and the edge tests hold.
		ApplyPowerUp (iPosY, iPosX, type);
		if (iPosY >= 0 && iPosY <= (_iNumberOfRow - 1) && ((iPosX - 1) >= 0) && (iPosX - 1) <= (_iNumberOfColoumn - 1) && mObjectMatrix [iPosY, iPosX - 1]) {
			ApplyPowerUp (iPosY, (byte)(iPosX - 1), type);
		}
		if (((iPosY - 1) >= 0) && ((iPosY - 1) <= (_iNumberOfRow - 1)) && ((iPosX - 1) >= 0) && ((iPosX - 1) <= (_iNumberOfColoumn - 1)) && mObjectMatrix [iPosY - 1, iPosX - 1]) {
			
			ApplyPowerUp ((byte)(iPosY - 1), (byte)(iPosX - 1), type);
		}
		if (((iPosY - 1) >= 0) && ((iPosY - 1) <= (_iNumberOfRow - 1)) && iPosX >= 0 && iPosX <= (_iNumberOfColoumn - 1) && mObjectMatrix [iPosY - 1, iPosX]) {
			ApplyPowerUp ((byte)(iPosY - 1), iPosX, type);
		}
		if (((iPosY - 1) >= 0) && (iPosY - 1) <= (_iNumberOfRow - 1) && (iPosX + 1) >= 0 && (iPosX + 1) <= (_iNumberOfColoumn - 1) && mObjectMatrix [iPosY - 1, iPosX + 1]) {
			ApplyPowerUp ((byte)(iPosY - 1), (byte)(iPosX + 1), type);
		}
		if (iPosY >= 0 && iPosY <= (_iNumberOfRow - 1) && (iPosX + 1) >= 0 && (iPosX + 1) <= (_iNumberOfColoumn - 1) && mObjectMatrix [iPosY, iPosX + 1]) {
			ApplyPowerUp (iPosY, (byte)(iPosX + 1), type);
		} 
		if (((iPosY + 1) >= 0) && ((iPosY + 1) <= (_iNumberOfRow - 1)) && ((iPosX + 1) >= 0) && ((iPosX + 1) <= (_iNumberOfColoumn - 1)) && mObjectMatrix [iPosY + 1, iPosX + 1]) {
			
			ApplyPowerUp ((byte)(iPosY + 1), (byte)(iPosX + 1), type);
		}
		if (((iPosY + 1) >= 0) && ((iPosY + 1) <= (_iNumberOfRow - 1)) && iPosX >= 0 && iPosX <= (_iNumberOfColoumn - 1) && mObjectMatrix [iPosY + 1, iPosX]) {
			ApplyPowerUp ((byte)(iPosY + 1), iPosX, type);
		}
		if (((iPosY + 1) >= 0) && ((iPosY + 1) <= (_iNumberOfRow - 1)) && ((iPosX - 1) >= 0) && ((iPosX - 1) <= (_iNumberOfColoumn - 1)) && mObjectMatrix [iPosY + 1, iPosX - 1]) {
			
			ApplyPowerUp ((byte)(iPosY + 1), (byte)(iPosX - 1), type);
		}
	}

	void ApplyPowerUp (byte piRow, byte piCol, byte piType)
	{
		// Only the object-matrix cell is cleared here; the replacement comes from
		// GameManager.InstantiateObject at the same position.
		Vector2 v2Pos = mObjectMatrix [piRow, piCol].transform.position;
		Destroy (mObjectMatrix [piRow, piCol]);
		mObjectMatrix [piRow, piCol] = null;
		mGameManager.InstantiateObject (piType, v2Pos);
	}   

	/// <summary>
	/// Recursive flood fill over the four orthogonal neighbours whose type equals iTypeTouched. A
	/// neighbour is added and explored only if its ID is not yet in mlMatchingObjectID, which stops
	/// the recursion from revisiting cells.
	/// </summary>
	void SearchPattern (byte piRow, byte piCol)
	{
		GamePlayObject scrGamePlayObject;
		if (piRow > 0 & piRow <= _iNumberOfRow - 1 && piCol >= 0 && piCol <= _iNumberOfColoumn - 1 && mObjectMatrix [piRow - 1, piCol] && mObjectMatrix [piRow - 1, piCol].GetComponent<GamePlayObject> ().ObjectType == iTypeTouched) {
			scrGamePlayObject = mObjectMatrix [piRow - 1, piCol].GetComponent<GamePlayObject> ();
			
			if (!mlMatchingObjectID.Exists (element => element == scrGamePlayObject.ObjectID)) {
				mlMatchingObjects.Add (mObjectMatrix [piRow - 1, piCol]);
				mlMatchingObjectID.Add (scrGamePlayObject.ObjectID);
				SearchPattern ((byte)(piRow - 1), piCol);
			}
		}
		if (piRow >= 0 & piRow < _iNumberOfRow - 1 && piCol >= 0 && piCol <= _iNumberOfColoumn - 1 && mObjectMatrix [piRow + 1, piCol] && mObjectMatrix [piRow + 1, piCol].GetComponent<GamePlayObject> ().ObjectType == iTypeTouched) {
			scrGamePlayObject = mObjectMatrix [piRow + 1, piCol].GetComponent<GamePlayObject> ();
			if (!mlMatchingObjectID.Exists (element => element == scrGamePlayObject.ObjectID)) {
				mlMatchingObjects.Add (mObjectMatrix [piRow + 1, piCol]);
				mlMatchingObjectID.Add (scrGamePlayObject.ObjectID);
				SearchPattern ((byte)(piRow + 1), piCol);
			}
		}
		if (piCol > 0 & piCol <= _iNumberOfColoumn - 1 && piRow >= 0 && piRow <= _iNumberOfRow - 1 && mObjectMatrix [piRow, piCol - 1] && mObjectMatrix [piRow, piCol - 1].GetComponent<GamePlayObject> ().ObjectType == iTypeTouched) {
			scrGamePlayObject = mObjectMatrix [piRow, piCol - 1].GetComponent<GamePlayObject> ();
			if (!mlMatchingObjectID.Exists (element => element == scrGamePlayObject.ObjectID)) {
				
				mlMatchingObjects.Add (mObjectMatrix [piRow, piCol - 1]);
				mlMatchingObjectID.Add (scrGamePlayObject.ObjectID);
				SearchPattern (piRow, (byte)(piCol - 1));
			}
		}
		if (piCol >= 0 & piCol < _iNumberOfColoumn - 1 && piRow >= 0 && piRow <= _iNumberOfRow - 1 && mObjectMatrix [piRow, piCol + 1] && mObjectMatrix [piRow, piCol + 1].GetComponent<GamePlayObject> ().ObjectType == iTypeTouched) {
			scrGamePlayObject = mObjectMatrix [piRow, piCol + 1].GetComponent<GamePlayObject> ();
			if (!mlMatchingObjectID.Exists (element => element == scrGamePlayObject.ObjectID)) {
				mlMatchingObjects.Add (mObjectMatrix [piRow, piCol + 1]);
				mlMatchingObjectID.Add (scrGamePlayObject.ObjectID);
				SearchPattern (piRow, (byte)(piCol + 1));
			}
		}
	}

	/// <summary>
	/// Returns true as soon as one of the four orthogonal neighbours of the cell under pPos holds a
	/// piece of type iTypeTemp.
	/// </summary>
	bool IsMatchExist (Vector2 pPos)
	{
		byte byX = (byte)pPos.x; 
		byte byY = (byte)pPos.y;
		bool hasMatch = false;
		if (byY > 0 & byY <= _iNumberOfRow - 1 && (byX >= 0) && (byX <= _iNumberOfColoumn - 1) && mObjectMatrix [byY - 1, byX] && mObjectMatrix [byY - 1, byX].GetComponent<GamePlayObject> ().ObjectType == iTypeTemp) {
			hasMatch = true;
		} else if (byY >= 0 && byY < _iNumberOfRow - 1 && (byX >= 0) && (byX <= _iNumberOfColoumn - 1) && mObjectMatrix [byY + 1, byX] && mObjectMatrix [byY + 1, byX].GetComponent<GamePlayObject> ().ObjectType == iTypeTemp) {
			hasMatch = true;
		} else if (byX > 0 & byX <= _iNumberOfColoumn - 1 && (byY >= 0 && byY <= _iNumberOfRow - 1) && mObjectMatrix [byY, byX - 1] && mObjectMatrix [byY, byX - 1].GetComponent<GamePlayObject> ().ObjectType == iTypeTemp) {
			hasMatch = true;
		} else if (byX >= 0 && byX < _iNumberOfColoumn - 1 && (byY >= 0 && byY <= _iNumberOfRow - 1) && mObjectMatrix [byY, byX + 1] && mObjectMatrix [byY, byX + 1].GetComponent<GamePlayObject> ().ObjectType == iTypeTemp) {
			hasMatch = true;
		}
		return hasMatch;
	}

	void DestroyMatchingObjects ()
	{
		mGameManager.HideBlockScoreText ();
		uint iNumberOfMatchingObjects = (uint)mlMatchingObjects.Count;
		// The score grows with the square of the group size: 3 pieces give 3 * 3 * 5 = 45, and 6
		// give 180.
		mGameManager.AddScore (iNumberOfMatchingObjects * iNumberOfMatchingObjects * 5);
		Vector2 v2TotalPos = Vector2.zero;
		foreach (GameObject obj in mlMatchingObjects) {
			Vector2 objPosition = obj.transform.position;

			v2TotalPos.x += objPosition.x;
			v2TotalPos.y += objPosition.y;
			mGameManager.InstantiateObjectDestroyEffect ((ObjectType)iTypeTouched, objPosition);
			// The cell is emptied now; Destroy removes the object itself at the end of the frame.
			SetTileStatus (objPosition.x, objPosition.y, false, null);
			Destroy (obj);
		}
		
		// Averaging the positions places the score popup at the group's centre; the count is at
		// least 2, since only groups of two or more get here.
		v2TotalPos.x = v2TotalPos.x / iNumberOfMatchingObjects;
		v2TotalPos.y = v2TotalPos.y / iNumberOfMatchingObjects;
		mGameManager.InstantiateScore ((int)(iNumberOfMatchingObjects * iNumberOfMatchingObjects) * 5, v2TotalPos);
		
		// Groups of 4 or more pick a praise popup by count - 4; capping the count at 19 keeps that
		// index between 0 and 15.
		if (iNumberOfMatchingObjects >= 4) {
			if (iNumberOfMatchingObjects > 19) {
				iNumberOfMatchingObjects = 19;
			}
			mGameManager.InstantiatePraisePopup ((int)iNumberOfMatchingObjects - 4);
		}

		if (DataHandler.GetSoundStatus ()) {
			// The sound tiers are 2 to 4 pieces low, 5 to 9 medium, and 10 or more high; the cap
			// at 19 above leaves the tier unchanged.
			if (iNumberOfMatchingObjects >= 2 && iNumberOfMatchingObjects < 5) {
				_scrPlayAudio.PlayObjectDestroySoundLow ();
			} else if (iNumberOfMatchingObjects >= 5 && iNumberOfMatchingObjects < 10) {
				_scrPlayAudio.PlayObjectDestroySoundMedium ();
			} else {
				_scrPlayAudio.PlayObjectDestroySoundHigh ();
			}		
		}

		mlPrevMatchingObjectID.Clear ();
		// This only starts settling; the pieces move in later Update frames.
		ArrangeObjectsVertical ();
		
	}

	void HighLightMatchingObjects ()
	{
		// Every highlight is switched off first so that only the new group stays lit; each tagged
		// piece needs a child named Highlight.
		GameObject[] objArray = GameObject.FindGameObjectsWithTag ("Object");
		foreach (GameObject obj in objArray) {
			obj.transform.Find ("Highlight").gameObject.SetActive (false);
		}
		mGameManager.ShowBlockScoreText (mlMatchingObjects.Count);
		foreach (GameObject obj in mlMatchingObjects) {
			obj.transform.Find ("Highlight").gameObject.SetActive (true);
		}

		if (DataHandler.GetSoundStatus ()) {
			_scrPlayAudio.PlayObjectSelectionSound ();
		}
	}

	public void ArrangeObjectsVertical ()
	{
		// The count comes from the object matrix, where DestroyMatchingObjects has already emptied
		// the cleared cells.
		CalculateObjectCount ();

		// An empty board ends the level straight away without starting any settle phase.
		if (miObjectCount == 0) {
			mGameManager.DeclareResult ();
			Debug.Log ("Declaring Result");
			return;
		} else {
			//Vertical Setteling 
			mbSettleObjectsVertical = true;
			mbIsObjectSettled = false;
		}
	}

	void RefreshTileMatrixAndObjectMatrix ()
	{
		// Both matrices are wiped and refilled from the tagged pieces' current positions, so the
		// cell indices follow wherever the pieces came to rest.
		ResetTilesStatus ();
		GameObject[] objArray = GameObject.FindGameObjectsWithTag ("Object");
		foreach (GameObject obj in objArray) {
			Vector2 v2Pos = obj.transform.position;
			SetTileStatus (v2Pos.x, v2Pos.y, true, obj);
		}
	}

	void CalculateObjectCount ()
	{
		miObjectCount = 0;
		for (byte j = 0; j < _iNumberOfRow; j++) {
			for (byte i = 0; i < _iNumberOfColoumn; i++) {
				if (mObjectMatrix [j, i]) {
					miObjectCount++;
				}
			}
		}
	}

	void CalculateHorizontalShift ()
	{
		// Shifts are reset before each use because the loop below only increments them.
		for (byte i = 0; i < marrHorizontalShift.Length; i++) {
			marrHorizontalShift [i] = 0;
		}
		//Horizontal
		for (int i = _iNumberOfColoumn - 1; i >= 1; i--) {
			// After the vertical phase, an empty row-0 cell means the whole column is empty, so
			// every column to its left moves one further right. With five columns and columns 1
			// and 3 empty, column 0 shifts 2, column 2 shifts 1, and column 4 stays put.
			if (!mObjectMatrix [0, i]) {
				for (int j = i - 1; j >= 0; j--) {
					marrHorizontalShift [j]++;
				}
			}
		}
	}

	public void DisableTiles ()
	{
		_oGamePlayBG.SetActive (false);
		moTileBGParent.SetActive (false);
	}

	public void EnableTiles ()
	{
		_oGamePlayBG.SetActive (true);
		moTileBGParent.SetActive (true);
	}

	/// <summary>
	/// Stops any settle in progress and forgets the previous tap, so the next tap on a group
	/// highlights it rather than destroying it.
	/// </summary>
	public void SetDefaultParameters ()
	{
		mbSettleObjectsVertical = false;
		mbSettleObjectsHorizontal = false;
		mbIsObjectSettled = true;
		mlPrevMatchingObjectID.Clear ();
	}
}
