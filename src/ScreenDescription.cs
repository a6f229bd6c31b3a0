/*
 * Carries a screen's name, the parameters passed to it, the parameters and target used when
 * popping back, and the previous screen name. The dictionary setters copy a non-null value and
 * ignore null, so the constructor always leaves both dictionaries non-null. The getters hand out
 * the stored copy itself, which callers can change in place.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ScreenDescription
{
    public ScreenDescription(string screenName,  Dictionary<string, object> passedParams,  Dictionary<string, object> popParams, string popTarget)
    {
        Name = screenName;
        PassedParams = passedParams;
        PopParams = popParams; 
        PopTarget = popTarget; 
    }

    public string Name { get; private set; }

    private string        _prevScreenName;
    public  string PrevScreenName { get { return _prevScreenName; } set {_prevScreenName = value; } }

    private Dictionary<string, object> _passedParams = new Dictionary<string, object>();
    public  Dictionary<string, object> PassedParams { get { return _passedParams;  } set {
            if (value != null)
                _passedParams = new Dictionary<string, object>(value); }
    }

    private Dictionary<string, object> _popParams    = new Dictionary<string, object>();
    public  Dictionary<string, object>  PopParams      
    { get { return _popParams;  } set { if (value != null)
                 _popParams = new Dictionary<string, object>(value); 
        } 
    }

    public  string PopTarget         { get; private set; }
}
