/*
 * Contract for a project that reports error queries, exposes its file name, path and notes, and
 * saves either in place or to a new file.
 */
using System;

namespace BRASATEC.Application
{
    public interface IProject: ISupportErrorQueries
    {
        String UILocation 
        { 
            get; 
            set; 
        }

        string GetProjectFileName();
        string GetProjectPath();
        string GetNotes();
        bool SetNotes(string strNotes);
        /// <summary>
        /// The nullable result allows a third outcome besides true and false, and the request
        /// object is optional.
        /// </summary>
        bool? Save(IUserInteraction request = null);
        bool SaveAs(string strNewProjectFile);
    }    
}
