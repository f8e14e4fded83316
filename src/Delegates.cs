/*
 * Shared callback signatures for events across the game; each returns nothing and takes the values
 * its parameters name, or none.
 */
using System;
using UnityEngine;

public delegate void MethodAttackType(AttackType type);
public delegate void MethodBool(bool value);
public delegate void MethodDouble(double value);
public delegate void MethodEnemy(Enemy enemy);
public delegate void MethodFloatFloat(float value1, float value2);
public delegate void MethodGestureShape(GestureShape shape);
public delegate void MethodIntInt(int value1, int value2);
public delegate void MethodLong(long value);
/// <summary>
/// MethodType takes an EnemyType, whatever its general name suggests.
/// </summary>
public delegate void MethodType(EnemyType type);
public delegate void MethodUnlockCustomization(CustomizationContentData data);
public delegate void MethodVector(Vector3 position);

/// <summary>
/// Of the time delegates, NewDay passes a DateTime; the others pass an int, a float or nothing.
/// </summary>
public delegate void NewDay(DateTime date);
public delegate void ServerTimeUpdate(int serverTime);
public delegate void TimeActionDelegate();
public delegate void TimeUpdate(float deltaTime);
public delegate void TimeUpdateVoid();
