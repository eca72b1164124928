using UnityEngine;

/// <summary>
/// If you are using RuntimeInitializeOnLoadMethod's SubsystemRegistration, 
/// and you are looking for a Singleton object, you can use it.
/// </summary>
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
