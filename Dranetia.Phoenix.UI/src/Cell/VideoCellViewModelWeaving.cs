// PropertyChanged.Fody weaves only the classes that ask for it with [AddINotifyPropertyChangedInterface]
// (VideoCellViewModel); every other class of the client raises its property notifications itself.
[assembly: PropertyChanged.FilterType(@"^Dranetia\.Phoenix\.UI\.Cell\.VideoCellViewModel$")]
