/*
 * Implementers return, as a Type, the base class type of their registered component.
 */
using System;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
