namespace AlbeNex.LR.UI {
    
    internal enum AdviseStatusState {
        
        TestNotApplicable = -1,

        Unknown = 0,

        OK = 1,

        Warning = 2,

        Serious = 3,
    }
}
