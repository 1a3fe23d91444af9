/*
 * View model for audio selection: it plays, pauses or stops the first selected object when that
 * object is an audio resource, and it can stop every audio in the project's Audios collection. Any
 * other selection makes these calls do nothing.
 */
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Operator.UI.WPF {
    /// <summary>
    /// View Model for ViewAudioManager
    /// </summary>
    public class ViewModelAudio : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity {
        #region Constructor

        public ViewModelAudio(ISym3BaseEditor editor) : base(editor) { }

        #endregion

        #region Functions

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
        }

        public void StopAll()
        {
            // Returns quietly when there is no project or no audio collection, so it is safe to
            // call at any time.
            if (Project == null) return;

            // stop all audio files
            if (Project.Audios == null) return;

            Project.Audios.StopAll();
        }

        // audio

        public void PlaySound()
        {
            IResourceAudio audio = FirstObject as IResourceAudio;
            if (audio == null) return;
            // Stops every project audio first, so the chosen one plays alone instead of
            // overlapping sounds already playing.
            StopAll();

            audio.Play(false);
        }

        public void PauseSound()
        {
            IResourceAudio audio = FirstObject as IResourceAudio;
            if (audio == null) return;

            audio.Pause();
        }

        public void StopSound()
        {
            IResourceAudio audio = FirstObject as IResourceAudio;
            if (audio == null) return;

            audio.Stop();
        }

        #endregion
    }
}
