using Cube.Core.Driver.Sounds.LowLevel;

namespace Cube.Sounds.Driver;

/// <summary>A sound back end.</summary>
public interface ISoundDriver
{
    ISoundEmitter CreateEmitter();
    ISoundListener CreateListener();
}
