/*
 * Lets a caller pass in the frame delta time that an implementer should use.
 */
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x2000056")]
public interface IDeltaTimeIniettabile
{
	// Methods
	[Token(Token = "0x600020C")]
	void IniettaDeltaTime(float deltaTime);
}
