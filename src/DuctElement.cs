/*
 * Plain record of one grid cell's duct, built either with defaults or from all seven values, and
 * stored as an array in LevelData's XML.
 */
using UnityEngine;

public class DuctElement {

	public int Row=0; //0,...,n
	public int Column=0; //0,...,m
	public bool FixedDuct = false;
	public int DuctType = -1;
	public int Rotation = 0;
	public bool IsPartOfPath = false;
	public int RotationFinal = 0;

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor to rebuild elements; it sets the
	/// same defaults as the field initializers.
	/// </summary>
	public DuctElement ()
	{
		this.Row = 0;
		this.Column = 0;
		this.FixedDuct = false;
		this.DuctType = -1;
		this.Rotation = 0;
		this.IsPartOfPath = false;
		this.RotationFinal = 0;
	}

	/// <summary>
	/// Note the argument order: finalRotation comes before bIsPartOfPath, unlike the field order.
	/// </summary>
	public DuctElement (int row, int column, bool bFixedDuct, int ductType, int rotation, int finalRotation, bool bIsPartOfPath)
	{
		this.Row = row;
		this.Column = column;
		this.FixedDuct = bFixedDuct;
		this.DuctType = ductType;
		this.Rotation = rotation;
		this.RotationFinal = finalRotation;
		this.IsPartOfPath = bIsPartOfPath;
	}
}
