/*
 * Event payload types raised and listened for through Events.instance.
 */
using UnityEngine;


public class EnteredMenuEvent : GameEvent
{

}

public class ReturnedFromMenuEvent : GameEvent
{
    /// <summary>
    /// Set by MenuManager when the language changed while the menu was open.
    /// </summary>
    public bool languageChanged = false;
}

/// <summary>
/// Carries the language as a name string; LanguageChangedEvent below carries it as the enum.
/// </summary>
public class LanguageChangedEventF : GameEvent
{
    public string language;
}



public class LanguageChangedEvent : GameEvent
{
    public Language language;
}

public class FullVersionPurchasedEvent : GameEvent
{

}

public class AutoPlayTurnedOnEvent : GameEvent{
	public bool isTurnedOn;
}

public class NarrationStartedEvent : GameEvent
{
    public float timeLeft;
}
