/*
 * Collects static helpers and extension methods: placeholder substitution, null-checked
 * destruction, easing and Bezier curves, decimal math, list lookups, queue-style access and
 * RectTransform bounds. GetWorldRect builds on FindMin and FindMax, and the eased lerps build on
 * their 0-to-1 curve functions. Nothing here keeps state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

public static class Utils
{
	public static string ReplaceString( string str, params object[] args )
	{
		for ( int i = 0; i < args.Length; ++ i )
		{
			// Placeholders are one-based, so ReplaceString("Lv [p1] / [p2]", 3, 10) yields "Lv 3 /
			// 10"; a null argument throws when its ToString is called.
			string param = "[p" + (i + 1).ToString() + "]";
			str = str.Replace( param, args[i].ToString() );
		}

		return str;
	}

	public static void SafeDestroy( UnityEngine.Object aDestroyTarget )
	{
		// Unity's overloaded equality also treats an already destroyed object as null, so repeated
		// calls stop here.
		if ( aDestroyTarget == null ) { return; }
		// 2回続けてDestroy（）を呼ぶとエラーが発生するため
		// nullチェックする
		UnityEngine.Object.Destroy( aDestroyTarget, 0 );
		aDestroyTarget = null;
	}
	public static void SafeDestroyImmediate( UnityEngine.Object aDestroyTarget )
	{
		if ( aDestroyTarget == null ) { return; }
		UnityEngine.Object.DestroyImmediate( aDestroyTarget );
		aDestroyTarget = null;
	}

	public static string GetFieldName<T>( Expression<Func<T>> e )
	{
		// GetFieldName(() => speed) returns "speed"; a body that is not a plain member access
		// makes the cast throw.
		return ( (MemberExpression)e.Body ).Member.Name;
	}


	public static float CalcEaseIn01( float aRatio01 )
	{
		float ratio = Mathf.Clamp01( aRatio01 );
		return ratio * ratio;
	}

	public static float CalcEaseIn( float aFrom, float aTo, float aRatio01 )
	{
		return aFrom + ( ( aTo - aFrom ) * CalcEaseIn01( aRatio01 ) );
	}

	public static float CalcEaseOut01( float aRatio01 )
	{
		float ratio = Mathf.Clamp01( aRatio01 );

		return ratio * ( 2.0f - ratio );
	}

	public static float CalcEaseOut( float aFrom, float aTo, float aRatio01 )
	{
		return aFrom + ( ( aTo - aFrom ) * CalcEaseOut01( aRatio01 ) );
	}

	public static float ClacEaseInOut( float aFrom, float aTo, float aRatio01 )
	{
		return aFrom + ( ( aTo - aFrom ) * CalcEaseInOut01( aRatio01 ) );
	}

	// ２次EaseInOut
	public static float CalcEaseInOut01( float aRatio01 )
	{
		float ratio = Mathf.Clamp01( aRatio01 );
		ratio *= 2.0f; // 割る元前の (d/2) をかけてつじつまだ
		// Doubling splits the input into two halves: 0.25 becomes 0.5 and returns 0.125, while
		// 0.75 becomes 1.5, drops to 0.5 in the else branch and returns 0.875.
		if ( ratio < 1.0f )
		{// イーズイン
			return 0.5f * ratio * ratio;
		}
		else
		{// イーズアウト
			ratio--;
			return -0.5f * (ratio * ( ratio - 2.0f ) - 1.0f );
		}
	}

	// ３次EaseInOut（正しくはcubicらしかったので、ここでは割愛）
	public static float CalcEaseInOut01_OLD( float aRatio01 )
	{
		float ratio = Mathf.Clamp01( aRatio01 );
		if ( ratio < 0.5f )
		{
			return CalcEaseIn( 0.0f, 1.0f, ratio );
		}
		else
		{
			return CalcEaseOut( 0.0f, 1.0f, ratio );
		}
	}

	/// <summary>
	/// 四直点ベジエ補間
	/// </summary>
	public static float BezierCurve( float x1, float x2, float x3, float x4, float t )
	{
		// Cubic Bernstein form: t of 0 gives x1, 1 gives x4, and 0.5 gives (x1 + 3*x2 + 3*x3 + x4)
		// / 8; t is not clamped.
		return
			Mathf.Pow(1-t,3)*x1+
			3*Mathf.Pow(1-t,2)*t*x2+
			3*(1-t)*Mathf.Pow(t,2)*x3+
			Mathf.Pow(t,3)*x4;
	}

	/// <summary>
	/// 四直点ベジエ補間Vector2
	/// </summary>
	public static Vector2 BezierCurve( Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t )
	{
		return new Vector2
			(
			Utils.BezierCurve( p1.x, p2.x, p3.x, p4.x, t ),
			Utils.BezierCurve( p1.y, p2.y, p3.y, p4.y, t )
			);
	}


	public static Type Max< Type >( Type aLeft, Type aRight ) where Type : IComparable
	{
		// On a tie Max returns aRight, and Min below returns aLeft.
		if ( aLeft.CompareTo( aRight ) <= 0 ) { return aRight; }
		return aLeft;
	}

	public static Type Min< Type >( Type aLeft, Type aRight ) where Type : IComparable
	{
		if ( aLeft.CompareTo( aRight ) <= 0 ) { return aLeft; }
		return aRight;
	}

	public static Vector3 Lerp( Vector3 aFrom, Vector3 aTo, float aRatio )
	{
		Vector3 ret = Vector3.zero;
		// Mathf.Lerp clamps aRatio to 0..1 on each axis, so the result stays on the segment.
		ret.x = Mathf.Lerp( aFrom.x, aTo.x, aRatio );
		ret.y = Mathf.Lerp( aFrom.y, aTo.y, aRatio );
		ret.z = Mathf.Lerp( aFrom.z, aTo.z, aRatio );
		return ret;
	}

	public static double CalcDecimalDivisionDouble( decimal aLeft, decimal aRight )
	{
		// Both operands are converted before dividing, so a zero divisor gives infinity or NaN
		// rather than an exception.
		return (double)aLeft / (double)aRight;
	}

	public static float CalcDecimalDivision( decimal aLeft, decimal aRight )
	{
		return (float)aLeft / (float)aRight;
	}

	public static int CalcDigitNum( decimal aValue )
	{
		if ( aValue <= 0 )
		{
			return 1;
		}
		// Counts the digits of the rounded-up value: 123.4 becomes 124 and gives 3, and 999.5
		// becomes 1000 and gives 4.
		return ( Decimal.Ceiling( aValue ).ToString().Length );
	}

	public static decimal Pow( decimal aBase, int aPower )
	{
		decimal ret = 1;
		// Repeated multiplication: Pow(10, 3) is 1000, a zero or negative power returns 1, and
		// results past the decimal range throw OverflowException.
		for ( int i = 0; i < aPower; i ++ )
		{
			ret *= aBase;
		}

		return ret;
	}

	public static decimal ToDecimal( this string aValue )
	{
		decimal ret;
		// A failed parse, including null or "abc", leaves ret at 0, so 0 also means unparsable;
		// parsing follows the current culture.
		Decimal.TryParse( aValue, out ret );
		return ret;
	}



	public static TSource FindById< TSource >( this List< TSource > aSelf, Func< TSource, int > aSelector, int aId )
	{
		TSource found = aSelf.Find( ( TSource c ) => { return aSelector.Invoke( c ).Equals( aId ); } );
		if ( found == null )
		{
			Debug.LogError( aSelf + " is not found - id:" + aId );
		}
		return found;
	}

	public static List< TSource > FindAllById< TSource >( this List< TSource > aSelf, Func< TSource, int > aSelector, int aId )
	{
		List< TSource > found = aSelf.FindAll( ( TSource c ) => { return aSelector.Invoke( c ).Equals( aId ); } );
		if (found == null)
		{
			Debug.LogError(aSelf + " is not found - id:" + aId);
		}
		return found;
	}

	public static TSource FindMin< TSource, TResult >( this IEnumerable< TSource > aSelf, Func< TSource, TResult > aSelector )
	{
		// Min is recomputed over aSelf for every element tested; the first element with the
		// minimum key wins ties, and an empty sequence throws InvalidOperationException.
		return aSelf.First( ( TSource c ) => { return aSelector.Invoke( c ).Equals( aSelf.Min( aSelector ) ); } );
	}

	public static TSource FindMax< TSource, TResult >( this IEnumerable< TSource > aSelf, Func< TSource, TResult > aSelector )
	{
		return aSelf.First( ( TSource c ) => { return aSelector.Invoke( c ).Equals( aSelf.Max( aSelector ) ); } );
	}

	public static List< T > Shuffle< T >( this List< T > aSelf )
	{
		return aSelf.OrderBy( i => System.Guid.NewGuid() ).ToList();
	}

	public static T Dequeue< T >( this IList< T > aSelf )
	{
		// The front of the list is the queue head; RemoveAt(0) shifts the rest down, and an empty
		// list throws ArgumentOutOfRangeException.
		T item = aSelf[ 0 ];
		aSelf.RemoveAt( 0 );
		return item;
	}

	public static void Enqueue< T >( this IList< T > aSelf, T aItem )
	{
		aSelf.Add( aItem );
	}

	public static T Peek< T >( this IList< T > aSelf )
	{
		return aSelf[ 0 ];
	}

	public static List< T > CopyFromTemp< T >( this List< T > aSelf, IEnumerable< T > aTemp )
	{
		// Overwrites in place, appends extras and trims the tail: [a, b, c, d] with [x, y] becomes
		// [x, y], and the same list instance is returned so other holders see the change.
		int idx = 0;
		foreach ( T item in aTemp )
		{
			if ( idx < aSelf.Count )
			{
				aSelf[ idx ] = item;
			}
			else
			{
				aSelf.Add( item );
			}
			idx ++;
		}

		// 足りない分を消す
		if ( idx < aSelf.Count )
		{
			aSelf.RemoveRange( idx, aSelf.Count - idx );
		}

		return aSelf;
	}


	public static T RequireComponent< T >( this GameObject aObject ) where T : Behaviour
	{
		T component = aObject.GetComponent< T >();
		if ( component == null )
		{
			component = aObject.AddComponent< T >();
		}
		return component;
	}

	/// <summary>
	/// 「switch(in Render方式): Inactive ⇔ Active」は重労働「Active ⇔ Inactive」は重労働にならないため、
	/// 判定してから処理するmethod。enableが同じ場合はSetActive()は呼ばれない
	/// </summary>
	public static void SetActiveOnce( this GameObject aObject, bool aEnable )
	{
		if ( aObject == null ) { return; }
		if ( aObject.activeSelf == aEnable ) { return; }
		aObject.SetActive( aEnable );
	}

	public static Rect GetWorldRect( this RectTransform aRectTransform )
	{
		Vector3[] worldCornerArray = new Vector3[4];
		aRectTransform.GetWorldCorners( worldCornerArray );
		List< Vector3 > worldCornerList = new List< Vector3 >();
		worldCornerList.AddRange( worldCornerArray );
		// Min and max over the four world corners give an axis-aligned box in the XY plane; z is
		// ignored, and a rotated rect yields its enclosing bounds.
		return new Rect
		{
			xMin = worldCornerList.FindMin( ( Vector3 corner ) => corner.x ).x,
			xMax = worldCornerList.FindMax( ( Vector3 corner ) => corner.x ).x,
			yMin = worldCornerList.FindMin( ( Vector3 corner ) => corner.y ).y,
			yMax = worldCornerList.FindMax( ( Vector3 corner ) => corner.y ).y,
		};
	}
}
