/*
 * Turns CRLF and lone CR line endings into LF, replacing CRLF first so it does not become two
 * breaks, then applies Unicode composition normalization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class UITextOptimizer
{
	public static string ToOptimizedUIText( this string aSelf )
	{
		return ToOptimizedLFCode( aSelf ).Normalize();
	}

	public static string ToOptimizedLFCode( string aOrigin )
	{
		aOrigin = aOrigin.Replace( "\r\n", "\n" );
		return aOrigin.Replace( "\r", "\n" );
	}
}
