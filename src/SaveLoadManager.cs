/*
 * Lets the player export and import save codes through a text field. ExportSave serializes the
 * listed PlayerPrefs with PlayerPrefsEncryption, encrypts them with the passphrase and writes the
 * Base64 code into the field; ImportSave decrypts the field with the same passphrase and writes
 * the values back. Both report the outcome in statusText.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class SaveLoadManager : MonoBehaviour
{
    public TMP_InputField saveCodeInput;
    public TMP_Text statusText;
    public PlayerPrefsEncryption encryptionManager;

    public void ExportSave()
    {
        string passphrase = "SAVE_PASSPHRASE_PLACEHOLDER";
        if (string.IsNullOrEmpty(passphrase))
        {
            statusText.text = "Please enter a passphrase.";
            return;
        }

        string serializedData = encryptionManager.SerializePlayerPrefs();
        // Encrypt returns null on failure, which selects the failure message.
        string encryptedData = encryptionManager.Encrypt(serializedData, passphrase);

        if (encryptedData != null)
        {
            saveCodeInput.text = encryptedData;
            statusText.text = "Save code generated. Copy it!";
        }
        else
        {
            statusText.text = "Encryption failed.";
        }
    }

    public void ImportSave()
    {
        string passphrase = "SAVE_PASSPHRASE_PLACEHOLDER";
        string encryptedData = saveCodeInput.text;

        // An empty field ends the import before any decryption or scene reload.
        if (string.IsNullOrEmpty(passphrase) || string.IsNullOrEmpty(encryptedData))
        {
            statusText.text = "Please enter the passphrase and save code.";
            return;
        }

        string decryptedData = encryptionManager.Decrypt(encryptedData, passphrase);

        if (decryptedData != null)
        {
            // DeserializePlayerPrefs logs its own errors and returns nothing, so the success
            // message shows whenever decryption succeeded.
            encryptionManager.DeserializePlayerPrefs(decryptedData);
            statusText.text = "Save data imported successfully!";
        }
        else
        {
            statusText.text = "Import failed.  Incorrect passphrase or corrupted data.";
        }
        // Runs after success and failure alike, reloading build scene 0 a tenth of a second later.
        Invoke(nameof(Reload), 0.1f);
    }
    
    private void Reload()
    {
        SceneManager.LoadScene(0);
    }
}
