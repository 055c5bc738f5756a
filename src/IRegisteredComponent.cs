/// <summary>
/// Implementers return one System.Type, named as their registered base class type.
/// </summary>
public interface IRegisteredComponent
{
    System.Type GetRegisteredComponentBaseClassType();
}
