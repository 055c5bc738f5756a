namespace M_Defines
{
    /// <summary>
    /// The to-do list row kinds, as TodolistTable.Type names them.
    /// </summary>
    [System.Serializable]
    public enum M_TODOLISTMAINTYPE
    {
        Daily,
        Todolist,
    }
}
