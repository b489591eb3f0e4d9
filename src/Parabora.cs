/*
 * Builds a vertical-plane parabola whose vertex is the higher of two points and which passes
 * through the lower one. Evaluate maps a rate from 0 to 1 to a point travelling from the first
 * constructor argument to the second. z moves linearly and separately, and Pan shifts the whole
 * curve.
 */
using UnityEngine;

public struct Parabora{
	Vector3 startPos;
	public Vector3 StartPos{
		get{
			return startPos;
		}
	}
	Vector3 highPos;
	public Vector3 HighPos{
		get{
			return highPos;
		}
	}
	
	float p;
	Vector3 off;
	int sign;
	bool flagSwap;
	float stepX;
	
	/// <summary>
	/// Example: sp (0,0,0), hp (2,4,0) gives off (-2,-4), sign 1 and p -0.5; Evaluate(0.5) gives x
	/// 1, y 3, matching y = 4 - (x-2)².
	/// </summary>
	public Parabora ( Vector3 sp, Vector3 hp ){
		flagSwap = false;
		sign = 1;
		// Equal x values would make p zero, and Evaluate divides by p.
		if( sp.x == hp.x ){
			hp.x += 0.01f;
		}
		// After the swap startPos is always the lower point and highPos the vertex, whichever
		// order the points came in.
		if( sp.y > hp.y ){
			//swapPos
			off = sp;
			sp = hp;
			hp = off;
			flagSwap = true;
			startPos = sp;
			off = sp - hp;
			if( off.x < 0 ){
				sign = -1;
			}
			
		}
		else{
			flagSwap = false;
			startPos = sp;
			off = sp - hp;
			if( off.x > 0 ){
				sign = -1;
			}
		}
		
		highPos = hp;
		
		
		// p is zero or negative because highPos.y is never below startPos.y, so the curve opens
		// downward from the vertex.
		p = off.x * off.x * 0.5f / off.y;
		
		stepX = Mathf.Abs( sp.x - hp.x )/90f;
	}
	
	public Vector3 Evaluate( float rate ){
		float fx = Mathf.Abs( startPos.x - highPos.x );
		float z = Mathf.Abs( highPos.z - startPos.z );
		// Unswapped, fx is shifted to run from the start side to 0, ending at the vertex; swapped,
		// it runs from 0 outward, starting at the vertex.
		fx *= rate;
		z *= rate;
		if( flagSwap == false ){
			//flag switch
			if( off.x > 0 ){
				fx -= off.x;
			}
			else{
				fx += off.x;
			}
		}
			fx *= sign;
		Vector3 newPos = highPos + new Vector3( fx , ( fx * fx * 0.5f / p ), 0);
		newPos.z = startPos.z - z;
		return newPos;
	}
	public Vector3 Evaluate( Vector2 time ){
		return Evaluate( time.x, time.y );
	}
	public Vector3 Evaluate( float passedTime, float inTime ){
		// Zero inTime divides by zero.
		float rate = passedTime / inTime;
		
		return Evaluate( rate );
	}
	
	
	/// <summary>
	/// Moves both points; off and p are unchanged, so the shape stays the same.
	/// </summary>
	public void Pan ( Vector3 offset ){
		startPos += offset;
		highPos += offset; 
	}
}
