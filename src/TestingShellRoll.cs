/*
 * Passes the fixed shell values 1, 2, 3, 4 or 10 straight to
 * ShellMechanics.Main.OnShellAnimationDone, one public method per value.
 */
using UnityEngine;
using UnityEngine.Events;

public class TestingShellRoll : MonoBehaviour
{
	public TestingShellRoll()
	{
	}

	public void DiceRollOne()
	{
		ShellMechanics.Main.OnShellAnimationDone(1);
	}

	public void DiceRollTwo()
	{
		ShellMechanics.Main.OnShellAnimationDone(2);
	}

	public void DiceRollThree()
	{
		ShellMechanics.Main.OnShellAnimationDone(3);
	}

	public void DiceRollFour()
	{
		ShellMechanics.Main.OnShellAnimationDone(4);
	}

	public void DiceRollTen()
	{
		ShellMechanics.Main.OnShellAnimationDone(10);
	}
}
