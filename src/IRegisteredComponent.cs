/*
 * Lets an implementer report, as a Type, the base class it registers under.
 */
using System;
using UnityEngine;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
