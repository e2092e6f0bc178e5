/*
 * Plain data holders: a StringDictionary carries a sequence id and a list of StringEntity records,
 * each pairing an Id with its Text.
 */
using System.Collections.Generic;

public class StringDictionary
{
    public ulong SequenceId
    {
        get;
        set;
    }
    public List<StringEntity> TextList
    {
        get;
        set;
    }
}
public class StringEntity
{
    public string Id
    {
        get;
        set;
    }
    public string Text
    {
        get;
        set;
    }
}
