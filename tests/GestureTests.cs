/*
 * Feeds presses, moves and releases straight to the engine's input and reads Gesture.GetAction
 * after each, with no scene loaded.
 */
using UnityEngine;
using Xunit;

public class GestureTests : GameTest
{
	[Fact]
	public void ATapIsAJumpTheDominantAxisPicksThePunchAndTheReleaseAfterAPunchIsSwallowed()
	{
		Gesture.Initialize(5, 5);
		Engine.Press(400, 240);
		Assert.Equal(GestureAction.Nothing, Gesture.GetAction());
		Engine.Release();
		Assert.Equal(GestureAction.Jump, Gesture.GetAction());

		Engine.Press(400, 240);
		Assert.Equal(GestureAction.Nothing, Gesture.GetAction());
		// A move from 400,240 to 392,237 is 8 in x against 3 in y, so x dominates and gives
		// PunchLeft; at 394,227 the y distance dominates and gives PunchUp.
		Engine.Move(392, 237);
		Assert.Equal(GestureAction.PunchLeft, Gesture.GetAction());
		Engine.Move(394, 227);
		Assert.Equal(GestureAction.PunchUp, Gesture.GetAction());
		Engine.Release();
		// The release that ends a punch gives Nothing rather than Jump.
		Assert.Equal(GestureAction.Nothing, Gesture.GetAction());

		// A fast swipe released while still past the sensitivity leaves the next tap a jump.
		Engine.Press(400, 240);
		Gesture.GetAction();
		Engine.Move(410, 240);
		Assert.Equal(GestureAction.PunchRight, Gesture.GetAction());
		Engine.Move(420, 240);
		Engine.Release();
		Assert.Equal(GestureAction.Nothing, Gesture.GetAction());
		Engine.Press(400, 240);
		Gesture.GetAction();
		Engine.Release();
		Assert.Equal(GestureAction.Jump, Gesture.GetAction());
	}
}
