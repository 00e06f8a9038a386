// Stand-in for the game's billing layer: IAPManagerIsNotReadyException, thrown when the store cannot be reached.
using System;

public class IAPManagerIsNotReadyException : Exception
{
}
