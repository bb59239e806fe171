// Stands in for the types Bolt generates from the project's network assets: prefab ids, commands and entity states.
using Bolt;
using UnityEngine;

public static class BoltPrefabs
{
    public static readonly PrefabId PawnEntity = new PrefabId(1);
    public static readonly PrefabId SelectorEntity = new PrefabId(2);
}

public interface IPawnCommandInput
{
    int PendingWeaponRotateDir { get; set; }
    Vector2 PendingWeaponJoystick { get; set; }
    bool PendingAction0Down { get; set; }
    bool PendingAction0Stay { get; set; }
    bool PendingAction1Down { get; set; }
    bool PendingAction1Stay { get; set; }
}

public sealed class PawnCommand : Command, IPawnCommandInput
{
    PawnCommand()
    {
    }

    public static PawnCommand Create()
    {
        return new PawnCommand();
    }

    public IPawnCommandInput Input
    {
        get { return this; }
    }

    public int PendingWeaponRotateDir { get; set; }
    public Vector2 PendingWeaponJoystick { get; set; }
    public bool PendingAction0Down { get; set; }
    public bool PendingAction0Stay { get; set; }
    public bool PendingAction1Down { get; set; }
    public bool PendingAction1Stay { get; set; }
}

public interface ISelectorCommandInput
{
    bool Up { get; set; }
    bool Down { get; set; }
    bool Left { get; set; }
    bool Right { get; set; }
    bool Confirm { get; set; }
    bool Cancel { get; set; }
    int TimeStamp { get; set; }
}

public interface ISelectorCommandResult
{
    int TimeStamp { get; set; }
}

public sealed class SelectorCommand : Command, ISelectorCommandInput
{
    sealed class CommandResult : ISelectorCommandResult
    {
        public int TimeStamp { get; set; }
    }

    readonly CommandResult m_Result = new CommandResult();

    SelectorCommand()
    {
    }

    public static SelectorCommand Create()
    {
        return new SelectorCommand();
    }

    public ISelectorCommandInput Input
    {
        get { return this; }
    }

    public ISelectorCommandResult Result
    {
        get { return m_Result; }
    }

    public bool Up { get; set; }
    public bool Down { get; set; }
    public bool Left { get; set; }
    public bool Right { get; set; }
    public bool Confirm { get; set; }
    public bool Cancel { get; set; }
    public int TimeStamp { get; set; }
}

public interface IPawnState : IState
{
    NetworkTransform Transform { get; }
}

public interface ISelectorState : IState
{
    int CurrentIndex { get; set; }
    int ReadyIndex0 { get; set; }
    int ReadyIndex1 { get; set; }
}

internal sealed class PawnState : State, IPawnState
{
    readonly NetworkTransform m_Transform = new NetworkTransform();

    public NetworkTransform Transform
    {
        get { return m_Transform; }
    }
}

internal sealed class SelectorState : State, ISelectorState
{
    int m_CurrentIndex, m_ReadyIndex0, m_ReadyIndex1;

    public int CurrentIndex
    {
        get { return m_CurrentIndex; }
        set { Set(ref m_CurrentIndex, value, "CurrentIndex"); }
    }

    public int ReadyIndex0
    {
        get { return m_ReadyIndex0; }
        set { Set(ref m_ReadyIndex0, value, "ReadyIndex0"); }
    }

    public int ReadyIndex1
    {
        get { return m_ReadyIndex1; }
        set { Set(ref m_ReadyIndex1, value, "ReadyIndex1"); }
    }
}
