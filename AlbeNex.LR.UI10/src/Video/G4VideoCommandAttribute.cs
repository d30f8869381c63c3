using System;

namespace AlbeNex.LR.UI10.Video
{
    /// <summary>
    /// Marks a G4VideoController method as a camera command, with the name and description shown
    /// to the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class G4VideoCommandAttribute : Attribute
    {
        public G4VideoCommandAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }

    /// <summary>
    /// Name and description of one argument of a camera command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal class G4VideoCommandParameterAttribute : Attribute
    {
        public G4VideoCommandParameterAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }
}
